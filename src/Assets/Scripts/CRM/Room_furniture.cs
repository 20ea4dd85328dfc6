using UnityEngine;
using System.Collections.Generic;

public class Room_furniture : MonoBehaviour
{
	public enum Type_apartment
	{
		apartment,
		apartment_set,
		Set_obj
	}
	public Type_apartment type;
	public Type_apartment_room type_room;
	public BoxCollider box_collider;
	public Transform father;

	public MeshRenderer ray_box_mesh;                                  //мэш луча
	public MeshRenderer meshRenderer;                                  //мэш обьекта
	public GameObject deactive_objects;                                //обьекты для деактивации
	[HideInInspector]
	public Material my_material;                                       //материал мой родной
	[HideInInspector]
	public bool isBuyed;                                              //являюсь ли я уже купленым
	[HideInInspector]
	public int cost;
	public List<Room_furniture> set_objects;                          //все сэт обьекты

	public void Awake() {
		my_material = meshRenderer.material;
	}

	/// <summary>
	/// A non-null material starts a preview: it disables colliders, shows deactive_objects and
	/// swaps the material. Null ends it. Calls must alternate, since a second non-null call would
	/// save the preview material as my_material.
	/// </summary>
	public void Take_material(Material temp_mat) {                //взять материал себе
		if (temp_mat) {
			if (type != Type_apartment.Set_obj) {
				ray_box_mesh.GetComponent<BoxCollider> ().enabled = false;    //дезактивировали бокс кассет
				if (deactive_objects) {
					deactive_objects.SetActive (true);                      //активировали предметы которые мы ускользаем с квартирки
				}
			}
			box_collider.enabled = false;                        //дезактивировали бокс коллайдер
			my_material = meshRenderer.material;                  //сохранили старый материал
			meshRenderer.material = temp_mat;                    //сменили материал
		} else {
			if (type != Type_apartment.Set_obj) {
				ray_box_mesh.enabled = false;                    //дезактивировали бокс меш
				ray_box_mesh.GetComponent<BoxCollider> ().enabled = true;    //активировали бокс кассет
				if (deactive_objects) {
					deactive_objects.SetActive (false);                      //деактивировали предметы которые мы ускользаем с квартирки
				}
			}
			box_collider.enabled = true;                        //активировали бокс коллайдер
			meshRenderer.material = my_material;                //возвращаем материал
		}
		//меняем материал для сэт обьектов
		if (type != Type_apartment.Set_obj) {
			for (int i = 0; i < set_objects.Count; i++) {
				set_objects [i].Take_material (temp_mat);
			}
		}
	}

	public void Enable_anim()                               //включаем анимацию и анимацию эффектов
	{
		var m_anim = GetComponent<Animation> ();
		if (m_anim) {
			m_anim.enabled = true;                                //активируем анимацию
			m_anim.Play ("Add_animation");                //и запускаем ее
		}
		var m_source = GetComponent<AudioSource> ();
		if (m_source) {
			m_source.Play ();
		}
	}

	public void Add_set_obj(Room_furniture t_set_obj) {	          //добавление обьекта в сэт
		set_objects.Add (t_set_obj);														//добавляем сэт обьект обьектам
		t_set_obj.transform.parent = transform;											//менеям родительскую структуру у обьекта сэта
		t_set_obj.set_objects.Add (this);													//добавляем обьект сэту как сэт
	}

	public void Remove_set_obj(Room_furniture t_set_obj) {               //удаление обьекта из сэта
		// t_set_obj must be in this set, or IndexOf gives -1 and RemoveAt throws. Its own list
		// must have this object last, as Add_set_obj leaves it.
		set_objects.RemoveAt (set_objects.IndexOf(t_set_obj));	//удаляем сэт обьект из обьектов
		//удаляем обьект из сэта обьекта (он всегда последний)
		t_set_obj.set_objects.RemoveAt(t_set_obj.set_objects.Count - 1);		
		t_set_obj.transform.parent = transform.parent;                          //меняем родительскую структуру у обьекта сэта на ту которая была
	}

	/// <summary>
	/// Resale value: 20% of each cost, each truncated separately. Example: main cost 99 gives 19,
	/// and set costs 50 and 7 give 10 and 1, for 30 in total. A Set_obj counts only itself.
	/// </summary>
	public int cost_calc()
	{
		int temp = 0;
		if (type != Type_apartment.Set_obj) {
			for (int i = 0; i < set_objects.Count; i++) {				  //считаем выручку от сэт обьектов
				temp += (int)(set_objects [i].cost * .2f);			//высчитали 20% от каждого сэт обьекта (округлив вниз)
			}
		}
		temp += (int)(cost * .2f);                                //суммируем 20% от главного обьекта с сэт обьектами
		return temp;
	}

	public void Rotate(float _Angle) {
		// The pivot is the ray box centre, not the object's origin.
		transform.RotateAround (ray_box_mesh.transform.position, Vector3.up, _Angle);          //поворачиваем обьект
	}

	public void Set_new_material( Material new_material  ) {	  //устанавливаем новый материал
		meshRenderer.material = new_material;					//вешаем новый материал на меш
		my_material = new_material;								
	}

	/// <summary>
	/// Colliders and material are restored before the sell animation. Destruction waits 1 second so
	/// the animation can play.
	/// </summary>
	public void Destroy_me() {
		Take_material (null);           		   //вернем родной материал
		var m_anim = GetComponent<Animation> ();
		if (m_anim) {
			m_anim.enabled = true;                                //активируем анимацию

			m_anim.Play ("Sell_animation");                             //и запускаем ее
			Destroy (gameObject, 1f);

		} else {
			Destroy(gameObject);              //уничтожаем обьект
		}

	}
}
