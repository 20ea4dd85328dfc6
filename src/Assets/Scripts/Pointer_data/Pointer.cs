using UnityEngine;

public class Pointer : MonoBehaviour {

	public string[] reaction_tags;//--для кого метка показывается или немножко по-другому она будет работать

	public GameObject object_taker;

	public string name_taker;			//--вызываемая функция при взаимодействии

	[Header("                ---Messages---")]
	public types_message mode;			//--например, mode = m_string, m_int, m_float, m_object
	public string text_message;			//--сообщение, его тип string
	public int int_message;				//--сообщение, его тип int
	public float float_message;			//--сообщение, его тип float
	[Space(15)]
	public bool isEnter_Car;			//--игнорировать ли машину(для того, чтобы дверью не цеплялись ваши ключи)

	[Header("Если надо будет ")]
	public string final_tag;			//--curr_tag = final_tag, если необходимо заменить одну метку на другую, т.е. свалить-передвижку с склада коробок
	
	public GameObject [] obj_tag_renames;		//объекты, у которых тоже необходимо переименовать тэг
	[Header("Только для GTA3")]	

	public bool isTake_root;			//--если это метка для GTA3, то мы обращаемся к отцу, когда он машина

	public bool isDontDeactive;		//--выключается ли метка, если вы до нее добрались или нет.


	/// <summary>
	/// Each reaction tag is checked separately, so a duplicated tag sends its message twice. Unless
	/// isEnter_Car is set, colliders whose parent is tagged TrafficCar are ignored. Colliders
	/// without a parent always pass.
	/// </summary>
	void OnTriggerEnter (Collider other) {
		for(int i = 0; i < reaction_tags.Length; i++){
			if(!isEnter_Car){//если не надо передавать сообщение через машину, то это так
				if(!other.transform.parent){//и к тому же, если машины не существует
					Compare_(i, other);
				}
				else{
					if(other.transform.parent.tag != "TrafficCar"){
						Compare_(i, other);
					}
				}
			}
			else{
				Compare_(i, other);
			}
		}
	}
	/// <summary>
	/// Сравнение тэба, с которым столкнулась метка. Если он совпал, то точка функцию или меняет тэг у несущай метки.
	/// </summary>
	/// <param name="i">Цикл, в котором реагируем на метку</param>
	/// <param name="other">Объект, с кем столкнулись.</param>
	public void Compare_(int i, Collider other){
		if(other.gameObject.tag == "" + reaction_tags[i]){
			if(name_taker != ""){
				// With isTake_root and no receiver set, the root is cached as the receiver on the
				// first match.
				if(!object_taker && isTake_root){
					object_taker = this.transform.root.gameObject;
				}
				if(mode == types_message.m_string){
					object_taker.SendMessage(name_taker, text_message);
				}
				if(mode == types_message.m_int){
					object_taker.SendMessage(name_taker, int_message);
				}
				if(mode == types_message.m_float){
					object_taker.SendMessage(name_taker, float_message);
				}
				if(mode == types_message.m_object){
					object_taker.SendMessage(name_taker, other.gameObject);
				}
			}
			// When obj_tag_renames has entries, those objects get final_tag and the collider keeps
			// its own. An empty final_tag renames nothing.
			if(obj_tag_renames.Length > 0){
				for(int j = 0; j < obj_tag_renames.Length ; j++){
					if(final_tag != ""){
						obj_tag_renames[j].tag = final_tag;
					}
				}
			}
			else{
				if(final_tag != ""){
					other.tag = final_tag;
				}
			}	

			// Deactivating does not stop the caller's loop over the remaining tags.
			if(!isDontDeactive){
				this.gameObject.SetActive(false);	
			}
			
		}

	}
}
