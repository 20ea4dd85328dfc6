using UnityEngine;
using System.Collections.Generic; //Для списка и листа

public class Room_customizer : MonoBehaviour {

UI_element scr_UI_element; //Подключили скрипт UI_element

public bool isEditMode; //Активация кастомизации
public Transform panel_editmode; //Панель с настройками кастомизации
public Transform pos_camera;

public Warp_Room scr_Warp_Room;

public Vector2 cell_count; //Размер сетки
public Vector2 cell_size; //Размер ячеик
public Vector3 offset; //Смещение сетки

public GameObject limites;

[HideInInspector] //Родитель сетки, туа программно добавлются вейпоинты по оси X
public Transform cell_parent;
[HideInInspector] //Родитель X
public Transform cell_parent_x;
[HideInInspector] //Родитель Y
public Transform cell_parent_y;
[HideInInspector] //Вейпоинты по оси X
public Transform[] points_x;
[HideInInspector] //Вейпоинты по оси X, только с другой стороны
public Transform[] points_x2;
//------------------------------------
[HideInInspector] //Вейпоинты по оси Y
public Transform[] points_y;
[HideInInspector] //Вейпоинты по оси Y, только с другой стороны
public Transform[] points_y2;

public Color gizmo_color = Color.blue; //Цвет гизмо

Transform target; //Объект, с которым мы играем
Transform tar_box_cast; //Куб, который получаем из объекта "Furniture_Room"(нужен для проверки, когда мы ревизуем мебель)

public Material tar_mat; //Материал, который получаем из объекта для ревизии

public Transform panel_butttons; //Панель кнопок для объекта
public UnityEngine.UI.Image image_apply; //Подтверждение

public UnityEngine.UI.Text text_money_buy; //Текст денег при закупке объекта

public LayerMask layer_mask_big_appartments; //Маска для залы, где надо поставить прочих объектов
public LayerMask layer_mask_set_obj; //Маска для малых объектов
public LayerMask layer_mask_selection; //Обхекты на которые сбрасывается луч при настройке
public LayerMask temp_layer_mask; //Выбираемая маска

MeshRenderer meshRend_box_cast_hit; //Сетка для луча ревизии
RaycastHit hit_box_cast; //Луч для ревизии, если попались предметы

public Transform[] buttons_action;

public Room_Sources[] rooms;
Type_apartment_room type_room;

public List<Room_furniture> l_room_furniture_large; //Внутриигровая база, для сейвов
public List<Room_furniture> l_room_furniture_little; //Внутриигровая база, для сейвов

Vector3 temp_pos; //Временная позиция, чтобы округлять позицию в целые значения

public AudioSource aSource; //Звуковой компонент
public AudioClip[] clips; //Звуки интерфейса и для установки вещей

Vector3 target_pos_old; //Перменная для перетаскивания вещей
Vector3 target_pos_start; //Старая позиция предметов, которым мы вернем в старую позицию, в случае отмены настройки
Quaternion target_rot_start; //Старый поворот предметов, которым мы вернем в старую позицию, в случае отмены настройки

Vector3 mouse_pos_old; //Новая позиция мыши для перетаскивания объектов, когда мы настраиваем

/// <summary>
/// This is replaced by the selected object's ray box half size in Get_sources.
/// </summary>
Vector3 half_box = new Vector3(2.15f, 0.82f, 2.505f); //Примерная ширина вещей !!!

Touch[] touches = new Touch[2]; //Мультитач

bool isCanPlace; //Можем ли мыстановить на место вещь
bool isColor_Up; //Ауф?
bool isMoved; //Двигаем ли мы вещи
/// <summary>
/// These static fields carry a spawn request from Load_object_from_resources to Update.
/// </summary>
public static string load_path; //Из какой папки загружать префаб
public static bool isloadRes; //Загрузка
public static int cost; //Цена загружаемой мебели
public static string load_name_material; //Материал для мебели с прошлой установкой
bool isNewObj; //Этно новый объект?
bool isEnable_raycast_place;
bool isCheck_obj_click;

static bool isLerp_cam_to_Room; //Камера двигается к комнате
static Vector3 new_pos_cam_room; //Камера привязанная к комнате

Room_furniture scr_Room_furniture; //Подключил скрипт Furniture_Room(Это кстати префаб)

public static Room_Sources scr_Room_Sources; //Скрипт прикрепленный к комнате и сама комната :3

float deltaRotation; //Для поворота камеры
float old_rotation; //Для поворота камеры
Vector3 old_touch_pos; //Для поворота камеры

int cur_event;

public Transform camera_point_tr; //Точка для камеры

Transform camera_main_tr; //Транс камеры

public Transform cam_min; //Минимальный транс на карте редактирования комнат
public Transform cam_max; //Максимальный транс на карте редактирования комнат




void Start () {
    temp_layer_mask = layer_mask_big_appartments;

scr_UI_element = Camera.main.GetComponent<UI_element>();

camera_main_tr = Camera.main.transform;

    // The edit panel is moved under the money text's canvas so it draws with the game UI. Sibling
    // index 2 sets its draw order there.
    panel_editmode.parent.SetParent(scr_UI_element.text_player_money.transform.parent.parent); //Для нормального положения панели в игровом плане
    panel_editmode.parent.localPosition = Vector3.zero;
    panel_editmode.parent.SetSiblingIndex(2);
    panel_editmode.parent.localScale = new Vector3(1, 1, 1);
    panel_editmode.parent.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
    panel_editmode.parent.gameObject.SetActive(true);


    LoadAll();
}



void Update () {
if (isEditMode) { //Если мы в режиме кастомизации

camera_rot();

if (target) //Если мы взяли объект
{
    if (isMoved) //Если мы двигаем вещь
        {
            Vector3 temp_vec = Camera.main.ScreenPointToRay(Input.mousePosition).origin;
            Vector3 move_pos = new Vector3();
            // The drag uses the change in the screen ray's origin since the move began, scaled by
            // 133, added to the position saved when the move started. The same is done for z
            // below.
            move_pos.x = target_pos_old.x + (temp_vec.x - mouse_pos_old.x) * 133;
            move_pos.y = target_pos_old.y;
            RaycastHit hits;
            
            // While a small object is being dragged, a thin ray sets its height. The box cast
            // below then makes the final decision on placement.
            if (isEnable_raycast_place && Physics.Raycast(tar_box_cast.position + Vector3.up * 8, Vector3.down, out hits, 100, temp_layer_mask)) //Пускаем луч
            {
               if (hits.collider.gameObject.layer == 13) //Стоим на мебели
                    {

                      Room_furniture scrr = hits.collider.transform.parent.GetComponent<Room_furniture>();
                        if (scrr)
                        {
                            if (scrr.type == Room_furniture.Type_apartment.apartment_set)
                            {
                                move_pos.y = hits.point.y;
                                image_apply.color = new Color(image_apply.color.r, image_apply.color.g, image_apply.color.b, 0.509f);
                                isCanPlace = true;
                            }
                            else
                            {
                                image_apply.color = new Color(image_apply.color.r, image_apply.color.g, image_apply.color.b, 0.05f);
                                isCanPlace = false;
                            }
                        }
                    }
                   else
                    {
                        move_pos.y = hits.point.y; 
                        image_apply.color = new Color(image_apply.color.r, image_apply.color.g, image_apply.color.b, 0.509f);
                        isCanPlace = true;
                    }
            }

            move_pos.z = target_pos_old.z + (temp_vec.z - mouse_pos_old.z) * 133;

            target.position = move_pos; //Двигаем объект
        }



    // cell_size.x snaps x and cell_size.y snaps z. Example: cell_size (0.5, 0.5) and local x 1.3
    // gives round(2.6) = 3, so x becomes 1.5. y is kept as it is.
    temp_pos.x = Mathf.RoundToInt(target.localPosition.x / cell_size.x) * cell_size.x;
    temp_pos.y = target.localPosition.y;
    temp_pos.z = Mathf.RoundToInt(target.localPosition.z / cell_size.y) * cell_size.y;  //Получаем округленную позицию x, y, z

    // Snapping runs only after dragging stops, so the object follows the finger freely and then
    // eases into its cell.
    if (!isMoved) target.localPosition = Vector3.Lerp(target.localPosition, temp_pos, Time.deltaTime * 10); //Округляем пазицию объекта(потомучто плавно)

    Color target_color = tar_mat.color; //Используем временный цвет материала

if (isEnable_raycast_place)
{
    RaycastHit hit_under;

	Vector3 place_pos = new Vector3();
	place_pos.x = target.position.x;
	place_pos.y = target.position.y;
	place_pos.z = target.position.z;

    // The box uses the ray box's half size and the object's rotation, starting 8 units above and
    // reaching down 100 units. Only layer 13 furniture of type apartment_set, or the object named
    // "Place_flor", counts as a valid place.
    if (Physics.BoxCast(tar_box_cast.position + Vector3.up * 8, half_box, Vector3.down, out hit_under, target.rotation, 100, temp_layer_mask)) //Пускаем луч по прямоугольнику
    {
        if (hit_under.collider.gameObject.layer == 13) //Стоим на мебели
        {
            Room_furniture scrr = hit_under.collider.transform.parent.GetComponent<Room_furniture>();
                if (scrr)
                {
                    if (scrr.type == Room_furniture.Type_apartment.apartment_set)
                    {
                        target_color.r = 0;
                        target_color.g = 1;


                            place_pos.y = hit_under.point.y;

                        image_apply.color = new Color(image_apply.color.r, image_apply.color.g, image_apply.color.b, 0.509f);
                        isCanPlace = true;
                    }
                    else
                    {
                        target_color.r = 1;
                        target_color.g = 0;

                        place_pos.y =  hit_under.point.y;

                        image_apply.color = new Color(image_apply.color.r, image_apply.color.g, image_apply.color.b, 0.05f);
                        isCanPlace = false;
                    }
                }
            }
            else if (hit_under.collider.name == "Place_flor") //Стоим на полу
            {
                target_color.r = 0;
                target_color.g = 1;

                        place_pos.y =  hit_under.point.y;

                image_apply.color = new Color(image_apply.color.r, image_apply.color.g, image_apply.color.b, 0.509f);
                isCanPlace = true;
            }
            else //Стоим не на том месте вобще
            {
                target_color.r = 1;
                target_color.g = 0;

                    image_apply.color = new Color(image_apply.color.r, image_apply.color.g, image_apply.color.b, 0.05f);
                    isCanPlace = false;
            }
        }
        else
		{
            target_color.r = 1;
            target_color.g = 0;

                    image_apply.color = new Color(image_apply.color.r, image_apply.color.g, image_apply.color.b, 0.05f);
                    isCanPlace = false;
		}

		target.position = place_pos;
	
}
else //Если не выбрали залу
{
    // Large objects may stand only on "Place_flor". The ray box mesh is shown while the place is
    // invalid.
    if (Physics.BoxCast(tar_box_cast.position + Vector3.up * 8, half_box, Vector3.down, out hit_box_cast, target.rotation, 100, temp_layer_mask)) //Пускаем луч по прямоугольнику
    {
        if (hit_box_cast.collider.name == "Place_flor") //Стоим на полу
                {
                    if (scr_Room_furniture.ray_box_mesh.enabled) scr_Room_furniture.ray_box_mesh.enabled = false;

                    target_color.r = 0;
                    target_color.g = 1;
                    image_apply.color = new Color(image_apply.color.r, image_apply.color.g, image_apply.color.b, 0.509f);
                    isCanPlace = true;
                }
                else //Стоим не на том месте вобще
                {
                    target_color.r = 1;
                    target_color.g = 0;

                    image_apply.color = new Color(image_apply.color.r, image_apply.color.g, image_apply.color.b, 0.05f);
                    if (!scr_Room_furniture.ray_box_mesh.enabled)
                    {
                        scr_Room_furniture.ray_box_mesh.enabled = true;
                        if (hit_box_cast.collider.gameObject.layer == 21)
                        {
                            meshRend_box_cast_hit = hit_box_cast.collider.GetComponent<MeshRenderer>();
                            if (meshRend_box_cast_hit) meshRend_box_cast_hit.enabled = true;
                        }
                        
                    }
                    isCanPlace = false;
                }
                
                // Only one layer-21 renderer is highlighted at a time. It is swapped when the hit
                // collider changes and hidden once the hit leaves layer 21.
                if (hit_box_cast.collider.gameObject.layer == 21)
                {
                    if (meshRend_box_cast_hit)
                    {
                        if (hit_box_cast.collider.gameObject != meshRend_box_cast_hit.gameObject)
                        {
                            meshRend_box_cast_hit.enabled = false;
                            meshRend_box_cast_hit = hit_box_cast.collider.GetComponent<MeshRenderer>();
                            if (meshRend_box_cast_hit) meshRend_box_cast_hit.enabled = true;
                        }
                    }
                    else
                    {
                        meshRend_box_cast_hit = hit_box_cast.collider.GetComponent<MeshRenderer>();
                        if (meshRend_box_cast_hit) meshRend_box_cast_hit.enabled = true;
                    }
                }
                else if (meshRend_box_cast_hit)
                    {
                    meshRend_box_cast_hit.enabled = false;
                    meshRend_box_cast_hit = null;
                }
    }
    else
    {
        target_color.r = 1;
        target_color.g = 0;

                    image_apply.color = new Color(image_apply.color.r, image_apply.color.g, image_apply.color.b, 0.05f);
                    isCanPlace = false;
    }
}


    Vector3 screen_pos = Camera.main.WorldToScreenPoint(tar_box_cast.transform.position);
    panel_butttons.position = new Vector2(screen_pos.x, screen_pos.y); //Двигаем панель управления предметом за ним

        target_color.b = 0;

    // The alpha eases toward 0.5 or 0.3 and never reaches either value, so the switch happens at
    // 0.48 and 0.32 to keep the blink going.
    if (isColor_Up) //Мигание
    {
        target_color.a = Mathf.Lerp(target_color.a, 0.5f, Time.deltaTime * 3); //Вверх
        if (target_color.a > .48f) isColor_Up = false;
    }
    else
    {
        target_color.a = Mathf.Lerp(target_color.a, 0.3f, Time.deltaTime * 3); //Вниз
        if (target_color.a < .32f) isColor_Up = true;
    }

    tar_mat.color = target_color; //Присваиваем цвет

    // Any load request made while an object is held is discarded, so a new object spawns only when
    // nothing is selected.
    isloadRes = false;

} //Если мы не ставим вещь, то выбираем другую

else //Выбираем офис или комнату
{

 // A selection needs press and release over the same collider. The press hit is kept in
 // hit_box_cast and compared on release, so a drag that ends on something else selects nothing.
 if (cur_event == -1 && !isCheck_obj_click && Input.GetMouseButtonDown(0)) //Если мы выбираем вещи, не в редактировании
      {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(ray, out hit_box_cast, 100, layer_mask_selection)) //Пускаем луч
        {

        }

        isCheck_obj_click = true;
      } 

if (isCheck_obj_click && Input.GetMouseButtonUp(0))
      {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hitrv;
        if (Physics.Raycast(ray, out hitrv, 100, layer_mask_selection))if (hit_box_cast.collider == hitrv.collider)//Пускаем луч
         {
            scr_Room_furniture = hit_box_cast.collider.transform.parent.GetComponent<Room_furniture>();
                if (scr_Room_furniture)
                {
                    // When the picked object belongs to a different room, that room becomes
                    // current and the previous room's floor and panel are hidden.
                    if (scr_Room_Sources != rooms[scr_Room_furniture.type_room.GetHashCode() - 1])
                    {
                        if (scr_Room_Sources)
                        {
                            scr_Room_Sources.flor.SetActive(false);
                            scr_Room_Sources.panel_object.SetActive(false);
                        }
                        scr_Room_Sources = rooms[scr_Room_furniture.type_room.GetHashCode() - 1];
                        scr_Room_Sources.flor.SetActive(true);
                        scr_Room_Sources.panel_object.SetActive(true);
                    }
                    
                    
                    Get_sources();

                    aSource.clip = clips[2];
                    aSource.Play();

                    if (scr_Room_furniture.type == Room_furniture.Type_apartment.Set_obj)
                    {
                        temp_layer_mask = layer_mask_set_obj;
                        isEnable_raycast_place = true;

                        // Before a small object is moved, it is detached through Remove_set_obj on
                        // its first set_objects entry.
                        if (scr_Room_furniture.set_objects.Count > 0) scr_Room_furniture.set_objects[0].Remove_set_obj(scr_Room_furniture);
                    }
                    else 
                    { 
                        temp_layer_mask = layer_mask_big_appartments;
                        isEnable_raycast_place = false;}
                }
         } 

         isCheck_obj_click = false;
      }



    if (isloadRes) //Если мы загружаем из камеры объект
    {

        // Only one object that has not been bought may exist at a time. The previous one is
        // destroyed before the next one is spawned.
        if (scr_Room_furniture && !scr_Room_furniture.isBuyed) Destroy(scr_Room_furniture.gameObject); //Удаляем прошлый невыставленный объект


        scr_Room_furniture = (Instantiate(Resources.Load(load_path)) as GameObject).GetComponent<Room_furniture>(); //Из ресурсов в префабе того кто залил

        if (load_name_material != string.Empty) scr_Room_furniture.Set_new_material(Resources.Load("Prefabs/Room_customization/Materials/" + load_name_material, typeof(Material)) as Material); //Передаем старый материал
        load_name_material = string.Empty; //Очищаем материал для следующей проверки

        scr_Room_furniture.cost = cost; //Цена этого предмета, пока его держим
        Get_sources(); //Растыкаем по местам 
        scr_Room_furniture.Enable_anim(); //Анимация прибытия

        target.parent = scr_Room_Sources.transform; //Чтоб понятно было)
        target.position = camera_point_tr.position; //Ставим на ту же позицию, что и камера
        target.rotation = scr_Room_Sources.instance_place.rotation;
        
        isNewObj = true; //Этно новый объект?
        isloadRes = false;
        tar_mat.color = Color.green;

        if (scr_Room_furniture.type == Room_furniture.Type_apartment.Set_obj) //Если он малый, то отключаем зависимость от кл по Y
        {
            temp_layer_mask = layer_mask_set_obj;
            isEnable_raycast_place = true;
        }
        else 
        { 
            temp_layer_mask = layer_mask_big_appartments;
            isEnable_raycast_place = false;}

            // The camera's position in the object's local space decides which way to turn it. The
            // larger of |x| and |z| wins: +x calls Rotate with 180, +z with 90, -z with -90. If
            // |x| and |z| are equal, it is not turned.
            Vector3 dir = target.InverseTransformPoint(camera_main_tr.position);
            Vector3 trans_lock_dir = new Vector3(Mathf.Abs(dir.x), 0, Mathf.Abs(dir.z));

            if (trans_lock_dir.x > trans_lock_dir.z)
            {
                if (dir.x > 0)
                    {
                        /*Поворачиваем на 180*/
                        scr_Room_furniture.Rotate(180);
                    }
            }
            else if (trans_lock_dir.x < trans_lock_dir.z)
            {
                if (dir.z > 0)
                {
                    /*Поворачиваем на 90*/
                    scr_Room_furniture.Rotate(90);
                }
                else
                {
                    /*Поворачиваем на -90*/
                    scr_Room_furniture.Rotate(-90);
                }
                
            }
            
    }   
}

}
}



/// <summary>
/// Makes the chosen furniture the current target. It remembers the position and rotation that
/// cancelling restores, and sizes the placement box to half the ray box's scale.
/// </summary>
void Get_sources()
{
    // The button at index 4 is shown only for objects that have been bought.
    if (scr_Room_furniture.isBuyed) buttons_action[4].gameObject.SetActive(true); else buttons_action[4].gameObject.SetActive(false); //Если этот объект уже был закуплен или нет?

    scr_Room_furniture.Take_material(tar_mat); //Получаем материал у объекта(Фурнитура для комнаты в префабе)
    target = scr_Room_furniture.father; //Получаем род объекта
    tar_box_cast = scr_Room_furniture.ray_box_mesh.transform; //Получаем куб для ригидбоди, чтоб проевряет
    half_box = tar_box_cast.localScale / 2; //Делк на 2, да! ) !!!
    panel_butttons.gameObject.SetActive(true); //Активируем панель с кнопками управления предметом
    Vector3 screen_pos = Camera.main.WorldToScreenPoint(tar_box_cast.transform.position);
    panel_butttons.position = new Vector2(screen_pos.x, screen_pos.y + 0); //Двигаем панель управления предметом за ним
    target_pos_start = target.position; //Сохраняем по старой позиции
    target_rot_start = target.rotation; //Сохраняем по старой позиции
}



/// <summary>
/// cur_event keeps the last id until another button call replaces it.
/// </summary>
public void Buton_events(int id_event)
{
    cur_event = id_event;

    // Applying, cancelling or demolishing hides the highlighted mesh.
    if (id_event == 3 | id_event == 4 | id_event == 5) if (meshRend_box_cast_hit)
        {
            meshRend_box_cast_hit.enabled = false;
            meshRend_box_cast_hit = null;
        }

    if (id_event == 0)
    {
        isMoved = true;
        // The start of a drag: the object's position and the screen ray origin that Update
        // measures the drag against.
        target_pos_old = target.position;
        mouse_pos_old = Camera.main.ScreenPointToRay(Input.mousePosition).origin;
    }

    if (id_event == 1)
    {
    isMoved = false;
    }

    if (id_event == 2) //Повернуть
    {
    aSource.clip = clips[0];
    aSource.Play();

    scr_Room_furniture.Rotate(90);

    }

    if (id_event == 3 && isCanPlace) //Применить
    {
        if (isNewObj)
        {
            // Money is taken only for a new purchase. Moving an object that was already bought
            // costs nothing.
            PlayerPrefs.SetInt("player_money", PlayerPrefs.GetInt("player_money") - scr_Room_furniture.cost);
            PlayerPrefs.SetString("id_complete_aim", "0404");
            // Save_one_furniture writes temp_pos, so the grid-snapped position from the last
            // Update is what gets stored. It must run while target still points at this object,
            // before target is cleared below.
            Save_one_furniture(scr_Room_furniture);
        }
        else
        {
            Save_move(scr_Room_furniture);

            if (scr_Room_furniture.type != Room_furniture.Type_apartment.Set_obj)
            {
                // Child small objects are moved to the furniture's own parent so that Save_move
                // records them in room coordinates, then reattached so they keep following the
                // furniture.
                for (int i = 0; i < scr_Room_furniture.set_objects.Count; i++)
                {
                    scr_Room_furniture.set_objects[i].transform.SetParent(scr_Room_furniture.transform.parent);
                Save_move(scr_Room_furniture.set_objects[i]);
                    scr_Room_furniture.set_objects[i].transform.SetParent(scr_Room_furniture.transform);
                }

                // Save_move sets target to the small object and then back to
                // scr_Room_furniture.transform. This line restores the whole piece as target
                // either way.
                target = scr_Room_furniture.transform; //Целью выбираем всю комнату
            }
            

            aSource.clip = clips[2];
            aSource.Play();
        }

        // Snaps straight to the grid cell instead of waiting for the Lerp in Update.
        target.localPosition = temp_pos; //Устанавливаем объект в исходную позицию
if (isEnable_raycast_place)
{
        RaycastHit hit_under;

        if (Physics.Raycast(scr_Room_furniture.box_collider.transform.position + Vector3.up * 8, Vector3.down, out hit_under)) //Пускаем луч по прямоугольнику
        {
                // The hit point is converted into the parent's space so the y value matches the
                // local x and z in temp_pos.
                temp_pos.y = target.parent.InverseTransformPoint(hit_under.point).y;

                target.localPosition = temp_pos; //Устанавливаем объект в исходную позицию

                if (hit_under.collider.gameObject.layer == 13) //Стоим на обжекте
                {
                    Room_furniture scrr = hit_under.collider.transform.parent.GetComponent<Room_furniture>();
                    if (scrr)
                    {
                        scrr.Add_set_obj(scr_Room_furniture); //Добавляем маленький объект к куда то сбоку!
                    }
                }
        }
}

        scr_Room_furniture.isBuyed = true; //Уже закуплен

        scr_Room_furniture.Take_material(null); //Очищаем материал

        panel_butttons.gameObject.SetActive(false); //Отключаем панель управления

        target = null; //Убираем цель
        tar_box_cast = null; //Убираем хитбокс
        scr_Room_furniture = null; //Убираем дополнительный скрипт

        isNewObj = false; //Установили новый объект
    } 


    if (id_event == 4 && scr_Room_furniture) //Отмена
    {
        aSource.clip = clips[1];
        aSource.Play();

        // An object that was already bought goes back to where it was picked up. A new one is
        // destroyed.
        if (!isNewObj) //Если объект не новый вовсе
        {
            target.position = target_pos_start; //Возвращаем позицию
            target.rotation = target_rot_start; //Возвращаем позицию

            scr_Room_furniture.Take_material(null); //Очищаем его материал
        }
        else if (target) Destroy(target.gameObject); //Удаляем новый объект

        panel_butttons.gameObject.SetActive(false); //Отключаем панель управления объектом

        target = null; //Убираем цель
        tar_box_cast = null; //Убираем хитбокс
        scr_Room_furniture = null; //Убираем дополнительный скрипт

        isNewObj = false; //Установили новый объект
    }

    if (id_event == 5) //Снести
    {

        // The piece and every small object on it are removed from the saved lists before the
        // refund and Destroy_me.
        Unload_one_furniture(scr_Room_furniture);
        for (int i = 0; i < scr_Room_furniture.set_objects.Count; i++)
        {
            Unload_one_furniture(scr_Room_furniture.set_objects[i]);
        }
        // The static cost is reused here for the refund amount.
        cost = scr_Room_furniture.cost_calc();
        PlayerPrefs.SetInt("player_money", PlayerPrefs.GetInt("player_money") + cost);
        if (scr_Room_furniture) scr_Room_furniture.Destroy_me();

        panel_butttons.gameObject.SetActive(false); //Убираем панель управления предметом
        
        target = null; //Убираем цель
        tar_box_cast = null; //Убираем хитбокс
        scr_Room_furniture = null; //Убираем дополнительный скрипт
    }
}

/// <summary>
/// Only stores the request. The object is spawned on a later Update in edit mode while nothing is
/// held.
/// </summary>
public static void Load_object_from_resources(string res_path, int t_cost, string name_material) //Загружаем из объекта
{
    load_path = "Prefabs/Room_customization/" + res_path; //путь
        load_name_material = name_material; //Какой материал
    cost = t_cost; //цена
    isloadRes = true;
}

/// <summary>
/// Hides the previous room's floor and panel, then starts the camera's glide to the new room.
/// </summary>
public static void Add_Room_Sources(Room_Sources t_scr) //Загружаем 
{
        if (scr_Room_Sources)
            {
                scr_Room_Sources.flor.SetActive(false);
                scr_Room_Sources.panel_object.SetActive(false);
            }

    scr_Room_Sources = t_scr; //Ставим комнату
    scr_Room_Sources.flor.SetActive(true);
    scr_Room_Sources.panel_object.SetActive(true);


    // The camera is placed on the side it already looks from, 6 units across and 10.5 units up
    // from camera_rot_place. Example: camera at (10, 20, 0) and place at origin gives (1, 0, 0)
    // after the clamp, so the camera goes to (6, 10.5, 0). If the camera is within 1 unit across,
    // the offset is shorter than 6.
    Vector3 temp_vec_pl = Camera.main.transform.position - scr_Room_Sources.camera_rot_place.position;
    temp_vec_pl.y = 0;
    temp_vec_pl = Vector3.ClampMagnitude(temp_vec_pl, 1);

    isLerp_cam_to_Room = true; //Камера плавно привелась к комнае

    new_pos_cam_room = scr_Room_Sources.camera_rot_place.position +  temp_vec_pl * 6 + Vector3.up * 10.5f; //Выставляем позицию камеры в комнате

    // When the camera is already close, it is turned at once, because the Lerp in camera_rot would
    // hardly move it.
    if ((new_pos_cam_room - Camera.main.transform.position).sqrMagnitude < 0.1f) Camera.main.transform.LookAt(scr_Room_Sources.camera_rot_place.position); //Поворот камеры в комнате если дистанция маленькая
}

void Alignment_circle() //Расположение кнопок в кружочек)
{
    int temp_i = 0;

    for (int i = 0; i < buttons_action.Length; i++)
    {
        if (buttons_action[i].gameObject.activeSelf) temp_i++;
    }

    // Active buttons are spaced evenly around a circle with radius 200, shifted by 20 degrees.
    // Example: 4 buttons are placed at 70, 160, 250 and 340 degrees.
    float angle = 360 / temp_i; //Угол

    Transform[] temp_transforms = new Transform[temp_i]; //Врменные кнопки, чтоьы выбрать активные

    int temp_i_for_transform = 0; //Итератор для временного списка кнопок активных 

    for (int i = 0; i < buttons_action.Length; i++)
    {
        if (buttons_action[i].gameObject.activeSelf)
        {
            temp_transforms[temp_i_for_transform] = buttons_action[i];
            temp_i_for_transform++;
        }
    }

    for (int i = 0; i < temp_transforms.Length; i++)
    {
            /**********************************************РАСЧЕТ ТОЧКИ ОТ ОКРУЖНОСТИ*****************************************************************/
        float _x = (angle * (i + 1)) - 20;
        float x = angle * (i + 1) - 20;

        Vector3 _pos = new Vector3(Mathf.Sin(Mathf.Deg2Rad * _x), Mathf.Cos(Mathf.Deg2Rad * x), 0);
        temp_transforms[i].transform.localPosition = _pos * 200;
    }
}

public void EditMode()
		{
            isEditMode = !isEditMode; //Инвертация кастомного режима

            if (isEditMode) //Если мы в кастом режиме
            {
                scr_Warp_Room.Enable_warp(false);

                scr_UI_element.GetComponent<PlayerCamera>().target.position = scr_Warp_Room.transform.position;
                scr_UI_element.GetComponent<PlayerCamera>().target.rotation = scr_Warp_Room.transform.rotation;
                scr_UI_element.GetComponent<PlayerCamera>().enabled = false; //Отключаем камеру

                panel_editmode.gameObject.SetActive(true); //Включаем панель редактирования
                scr_UI_element.GetComponent<GameUI>().isHide_Controls = true; //Отключаем управление?

                limites.SetActive(true); //Включаем лимит для грани

                camera_main_tr.position = pos_camera.position; //Устанавливаем позицию камеры
                camera_main_tr.rotation = pos_camera.rotation; //Устанавливаем вращение камеры

                Camera.main.clearFlags = CameraClearFlags.SolidColor;

                scr_UI_element.anim_image_warp.Play("Locate_Disable");
            }
            else
            {
                panel_butttons.gameObject.SetActive(false); //Отключаем панельку...
                scr_UI_element.GetComponent<PlayerCamera>().enabled = true; //Включаем камеру
                panel_editmode.gameObject.SetActive(false); //Отключаем палень редактора
                scr_UI_element.GetComponent<GameUI>().isHide_Controls = false; //Включаем управление

                limites.SetActive(false); //Отключаем лимит для грани

                // The pan pivot keeps the camera's last position for the next time edit mode
                // starts.
                camera_point_tr.position = camera_main_tr.position; //Устанавливаем позицию камеры
                camera_point_tr.rotation = camera_main_tr.rotation; //Устанавливаем вращение камеры


                Camera.main.clearFlags = CameraClearFlags.Skybox;

                cost = 0;
                isloadRes = false;
                if (scr_Room_Sources) 
                {
                    scr_Room_Sources.flor.SetActive(false);
                    scr_Room_Sources.panel_object.SetActive(false);
                scr_Room_Sources = null; //Если нажимаем назад о с компа, то удаляем последний объект
                isLerp_cam_to_Room = false; //Камера больше не едет к комнате
                }
                // Leaving edit mode cancels a held object, which destroys it if new or puts it
                // back if bought.
                if (target) Buton_events(4); //Отмена: новый удаляем, купленный возвращаем

scr_UI_element.anim_image_warp.Play("Locate_Disable");
            }
		}


void OnDisable()
{
    // Puts the panel back under this object, undoing the reparent done in Start.
    if (gameObject.activeSelf)
        if (panel_editmode) panel_editmode.parent.SetParent(this.transform);
}

public void DeleteAll()
{
    // Clears every PlayerPrefs key, including money and saved furniture.
    PlayerPrefs.DeleteAll();
}

public void ReloadLevel()
{
    Application.LoadLevel(Application.loadedLevel);
}


private void Save_one_furniture(Room_furniture t_furniture)
{
    if (t_furniture.type == Room_furniture.Type_apartment.Set_obj)
    {
        l_room_furniture_little.Add(t_furniture);
        PlayerPrefs.SetInt("furniture_count_little", l_room_furniture_little.Count);
        PlayerPrefs.SetString("furn_lit" + (l_room_furniture_little.Count - 1), Convert_pos_to_string(temp_pos));
    }
    else
    {
        l_room_furniture_large.Add(t_furniture);
        PlayerPrefs.SetInt("furniture_count_large", l_room_furniture_large.Count);
        PlayerPrefs.SetString("furn_lar" + (l_room_furniture_large.Count - 1), Convert_pos_to_string(temp_pos));
    }
}

private void Save_move(Room_furniture t_furniture)
{
    if (t_furniture.type == Room_furniture.Type_apartment.Set_obj)
    {
        target = t_furniture.transform;
        PlayerPrefs.SetString("furn_lit" + (l_room_furniture_little.IndexOf(t_furniture)), Convert_pos_to_string(t_furniture.transform.localPosition));
        target = scr_Room_furniture.transform;
    }
    else
    {
        PlayerPrefs.SetString("furn_lar" + (l_room_furniture_large.IndexOf(t_furniture)), Convert_pos_to_string(temp_pos));
    }
}

private void Unload_one_furniture(Room_furniture t_furniture)
{
    if (t_furniture.type == Room_furniture.Type_apartment.Set_obj)
    {
        l_room_furniture_little.Remove(t_furniture);
        PlayerPrefs.SetInt("furniture_count_little", l_room_furniture_little.Count);

        // After a removal, every remaining entry is rewritten so the keys stay contiguous from 0
        // to count-1, matching the furniture_count_little that LoadAll iterates over.
        for (int i = 0; i < l_room_furniture_little.Count; i++)
        {
            target = l_room_furniture_little[i].transform;
            // Small objects standing on furniture are children of that furniture, so each one is
            // briefly parented to its room to record room-local coordinates, then put back.
            Transform t_parent = target.parent; //Малые объекты на мебели сохраняем в координатах комнаты
            target.SetParent(rooms[l_room_furniture_little[i].type_room.GetHashCode() - 1].transform);
            PlayerPrefs.SetString("furn_lit" + (i), Convert_pos_to_string(l_room_furniture_little[i].transform.localPosition));
            target.SetParent(t_parent);
        }
    }
    else
    {
        l_room_furniture_large.Remove(t_furniture);
        PlayerPrefs.SetInt("furniture_count_large", l_room_furniture_large.Count);

        // The same rewrite keeps the furn_lar keys contiguous after a removal.
        for (int i = 0; i < l_room_furniture_large.Count; i++)
        {
            target = l_room_furniture_large[i].transform;
            PlayerPrefs.SetString("furn_lar" + (i), Convert_pos_to_string(l_room_furniture_large[i].transform.localPosition));
        }
    }
}

private void LoadAll()
{
    int t_large = PlayerPrefs.GetInt("furniture_count_large");
    int t_little = PlayerPrefs.GetInt("furniture_count_little");

    if (t_large > 0 | t_little > 0) 
    {
     Room_furniture furniture;

     int rot_int = 0;

     Vector3 furn_pos;
     furn_pos.x = 0;
     furn_pos.y = 0;
     furn_pos.z = 0;

     for (int i = 0; i < t_large; i++)
     {

	furn_pos.y = 0;

     string[] temp_Arr;
     temp_Arr = Memory.Load("furn_lar" + i);

			
     // Fields are read as x, z, quarter turns, prefab name, cost and material, in the order
     // Convert_pos_to_string writes them. x and z go through int.Parse, which works because they
     // were rounded on save.
     furn_pos.x = int.Parse(temp_Arr[0]);
     furn_pos.z = int.Parse(temp_Arr[1]);
     rot_int = int.Parse(temp_Arr[2]) * 90;

     furniture = (Instantiate(Resources.Load("Prefabs/Room_customization/" + temp_Arr[3])) as GameObject).GetComponent<Room_furniture>();
     furniture.cost = int.Parse(temp_Arr[4]);
     furniture.Set_new_material(Resources.Load("Prefabs/Room_customization/Materials/" + temp_Arr[5], typeof(Material)) as Material);

     l_room_furniture_large.Add(furniture);

     // The enum's hash code is its underlying value, so rooms[k-1] must be the room whose
     // type_room value is k. A value of 0 would index -1.
     furniture.transform.parent = rooms[furniture.type_room.GetHashCode() - 1].transform;
     furniture.transform.localPosition = furn_pos;
     furniture.transform.localRotation = Quaternion.Euler(0, rot_int, 0);
     furniture.isBuyed = true;
}

     for (int i = 0; i < t_little; i++)
     {

	furn_pos.y = 0;

     string[] temp_Arr;
     temp_Arr = Memory.Load("furn_lit" + i);

			
     furn_pos.x = int.Parse(temp_Arr[0]);
     furn_pos.z = int.Parse(temp_Arr[1]);
     rot_int = int.Parse(temp_Arr[2]) * 90;

     furniture = (Instantiate(Resources.Load("Prefabs/Room_customization/" + temp_Arr[3])) as GameObject).GetComponent<Room_furniture>();
     furniture.cost = int.Parse(temp_Arr[4]);
     furniture.Set_new_material(Resources.Load("Prefabs/Room_customization/Materials/" + temp_Arr[5], typeof(Material)) as Material);

     l_room_furniture_little.Add(furniture);

     if (furniture.type_room == Type_apartment_room.bedroom) furniture.transform.parent = rooms[0].transform;

     furniture.transform.parent = rooms[furniture.type_room.GetHashCode() - 1].transform;
     furniture.transform.localPosition = furn_pos;
     furniture.transform.localRotation = Quaternion.Euler(0, rot_int, 0);
     furniture.isBuyed = true;

     // Small objects are saved with y = 0. Their height and the link to the furniture they stand
     // on are rebuilt by casting down from 8 units above.
     RaycastHit hit_under;

        if (Physics.Raycast(furniture.box_collider.transform.position + Vector3.up * 8, Vector3.down, out hit_under)) //Пускаем луч по прямоугольнику
        {
                if (hit_under.collider.gameObject.layer == 13) //Стоим на обжекте
                {
                    Room_furniture scrr = hit_under.collider.transform.parent.GetComponent<Room_furniture>();
                    if (scrr)
                    {
                        furn_pos.y = furniture.transform.parent.InverseTransformPoint(hit_under.point).y;

                        furniture.transform.localPosition = furn_pos;

                        scrr.Add_set_obj(furniture); //Добавляем маленький объект к куда то сбоку!
                    }
                }
        }
}
    }

}

private string Convert_pos_to_string(Vector3 t_conv_pos)
{
    Vector3 _Pos;
    _Pos = new Vector3(Mathf.Round(t_conv_pos.x), 0, Mathf.Round(t_conv_pos.z));
    int data = (int)(target.localRotation.eulerAngles.y / 90);


     Room_furniture furniture = target.GetComponent<Room_furniture>(); //Скрипт по материалу    
    
// Reads rotation, prefab name, cost and material from the field target, not from the argument, so
// every caller must point target at the object being saved first. The record is
// "x/z/quarterTurns/name/cost/material": x and z are rounded and y is always dropped. Example:
// local (3.6, 1.2, -2.4), y rotation 270, name "Chair(Clone)" gives "4/-2/3/Chair/…". The last 7
// characters removed are the "(Clone)" suffix that Instantiate appends, and " (Instance)" is
// stripped so the material name matches its file under Materials.
return _Pos.x + "/" + _Pos.z + "/" + data + "/" + (target.name).Remove(target.name.Length - 7) + "/" + furniture.cost 
    + "/" + furniture.my_material.name.Replace(" (Instance)", string.Empty);
}

/// <summary>
/// Returns the counterclockwise angle of the direction from position1 to position2, measured from
/// +x, in the range 0 to 360. Vector2.Angle alone stops at 180, so the sign of the cross product's
/// z picks the lower half. Example: a direction of (0, -1) gives 90, then 270.
/// </summary>
public float angleBetweenPoints(Vector2 position1, Vector2 position2) {
     Vector2 dir = position2 - position1;
     Vector2 defaultDir = new Vector2(1,0);
     float angle  = Vector2.Angle(dir, defaultDir);
     if(Vector3.Cross(dir,defaultDir).z > 0){
         angle = 360 -angle;
     }
     return angle;
}

void camera_rot()
{

        if (isLerp_cam_to_Room)
        {
                if (type_room != scr_Room_Sources.type_room)
                {
                    type_room = scr_Room_Sources.type_room;
                }
                

                    // Any held object is cancelled while the camera travels to a room.
                    if (scr_Room_furniture) Buton_events(4); //Оменя всего

            Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, new_pos_cam_room, Time.deltaTime * 10); //Позиция камеры
            LookAt_Rotation.Rotation(Camera.main.transform, scr_Room_Sources.camera_rot_place, 30); //Поворот камера 

        

            // Once the camera is within 0.1 units, it snaps onto the target and the pan pivot
            // moves to the room's rotation point.
            if ((new_pos_cam_room - Camera.main.transform.position).sqrMagnitude < .01f) 
            {
                                Camera.main.transform.position = new_pos_cam_room;
                camera_point_tr.position = scr_Room_Sources.camera_rot_place.position; //Устанавливаем позицию камеры
                camera_point_tr.rotation = camera_main_tr.rotation; //Устанавливаем вращение камеры
                isLerp_cam_to_Room = false;
            
            }
        }



    // Panning and rotating happen only while cur_event is -1, the same condition that allows
    // selection.
    if (cur_event == -1)
    {
    if (Application.platform == RuntimePlatform.WindowsEditor && Input.GetMouseButton(0))
        {
        Vector3 og_pos = camera_point_tr.position;
        camera_point_tr.Translate(new Vector2(-Input.GetAxis("Mouse X"), -Input.GetAxis("Mouse Y")));

        Vector3 og_main_pos = camera_main_tr.position;
        camera_main_tr.Translate(new Vector2(-Input.GetAxis("Mouse X"), -Input.GetAxis("Mouse Y")));


        // Both transforms are moved, then each axis is kept only if camera_point_tr stays between
        // cam_min and cam_max on that axis. Otherwise that axis is restored on both, so they move
        // together.
        if ((cam_min.position.x <= camera_point_tr.position.x) & (cam_max.position.x >= camera_point_tr.position.x)) //Если входят между лимитами
        {
            og_main_pos.x = camera_main_tr.position.x;
            og_pos.x = camera_point_tr.position.x;
        }

        if ((cam_min.position.z <= camera_point_tr.position.z) & (cam_max.position.z >= camera_point_tr.position.z)) //Если входят между лимитами
        {
            og_main_pos.z = camera_main_tr.position.z;
            og_pos.z = camera_point_tr.position.z;
        }

        camera_point_tr.position = og_pos;
        camera_main_tr.position = og_main_pos;
        

        
        }


    if (Input.touchCount == 1) //Если одно касание, то перетаскиваем камеру
    {
        touches[0] = Input.touches[0];
        
        if (touches[0].phase == TouchPhase.Moved)
        {

        Vector3 og_pos = camera_point_tr.position;
        camera_point_tr.Translate(-touches[0].deltaPosition * .1f);

        Vector3 og_main_pos = camera_main_tr.position;
        camera_main_tr.Translate(-touches[0].deltaPosition * .1f);


        if ((cam_min.position.x <= camera_point_tr.position.x) & (cam_max.position.x >= camera_point_tr.position.x)) //Если входят между лимитами
        {
            og_main_pos.x = camera_main_tr.position.x;
            og_pos.x = camera_point_tr.position.x;
        }

        if ((cam_min.position.z <= camera_point_tr.position.z) & (cam_max.position.z >= camera_point_tr.position.z)) //Если входят между лимитами
        {
            og_main_pos.z = camera_main_tr.position.z;
            og_pos.z = camera_point_tr.position.z;
        }

        camera_point_tr.position = og_pos;

        camera_main_tr.position = og_main_pos;
        }
        }
        else if (Input.touchCount >= 2) //Два касания, то вращаем
        {
          touches[0] = Input.touches[0];
          touches[1] = Input.touches[1];
      

            // The starting angle is set when the second finger lands, so the first move does not
            // jump.
            if (touches[1].phase == TouchPhase.Began) {
                    old_rotation = angleBetweenPoints(touches[0].position, touches[1].position);
                    deltaRotation = 0.0f;
                }
            if ((touches[0].phase == TouchPhase.Moved) || (touches[1].phase == TouchPhase.Moved)) {
                    float rotation = angleBetweenPoints(touches[0].position, touches[1].position);
                    // DeltaAngle takes the shortest signed difference, so crossing 0/360 degrees
                    // gives a small step instead of about 360.
                    deltaRotation = Mathf.DeltaAngle(rotation, old_rotation);
                    // The camera orbits the pan pivot about world up, and the pivot copies its
                    // rotation so panning follows the new heading.
                    camera_main_tr.RotateAround(camera_point_tr.position, Vector3.up, -deltaRotation);
                    camera_point_tr.rotation = camera_main_tr.rotation;
                    old_rotation = rotation;
                }

        }
    }
}


    
    [ContextMenu("Generate_Grid")] //Пункт контекстного меню компонента
    void Generate_grid()
    {
        // An editor-only command. DestroyImmediate is used because Destroy does not run outside
        // play mode.
        if (cell_parent) DestroyImmediate(cell_parent.gameObject); //Уничтожаем данные для того, чтобы внести новые

        cell_parent = new GameObject().transform; //Генерируем рут
        cell_parent.parent = this.transform; //Ставим, чтобы было удобно с иерархией, ну это на всякий)
        cell_parent.gameObject.AddComponent<Gizmo_map_cells>().gizmo_color = gizmo_color; //Добавляем компонент гизмо объекту рут
        cell_parent.name = "cell_parent"; //Имя рую

        cell_parent_x = new GameObject().transform; //Генерируем рут x
        cell_parent_x.parent = cell_parent;
        cell_parent_x.name = "cell_parent_x";

        cell_parent_y = new GameObject().transform; //Генерируем рут y
        cell_parent_y.parent = cell_parent;
        cell_parent_y.name = "cell_parent_y";

        points_x = new Transform[(int)cell_count.x]; //Задаем размер вейпоинтов оси x
        points_x2 = new Transform[(int)cell_count.x]; //Задаем размер вейпоинтов оси x
        for (int i = 0; i < cell_count.x; i++) //Генерируем момент для создания объекта + Организовываем оси x
        {
            points_x[i] = new GameObject().transform;
            // points_x sit along x at z = offset.z, and points_x2 at the far edge. Example:
            // cell_count (4, 3), cell_size (1, 1) and offset 0 put x at 0 to 3, with z at 0 and at
            // 3.
            points_x[i].position = new Vector3(offset.x + cell_size.x * i, offset.y, offset.z); //Позиция объекта + отступ с учетом размера
            points_x[i].parent = cell_parent_x; //родитель
            points_x[i].name = i + "";

            points_x2[i] = new GameObject().transform;
            points_x2[i].position = new Vector3(offset.x + cell_size.x * i, offset.y, offset.z + cell_size.y * cell_count.y); //Позиция объекта + отступ с учетом размера
            points_x2[i].parent = cell_parent_x; //родитель
            points_x2[i].name = i + "_z";
        }

        points_y = new Transform[(int)cell_count.y]; //Задаем размер вейпоинтов оси y
        points_y2 = new Transform[(int)cell_count.y]; //Задаем размер вейпоинтов оси y
        for (int i = 0; i < cell_count.y; i++) //Генерируем момент для создания объекта + Организовываем оси y
        {
            points_y[i] = new GameObject().transform;
            points_y[i].position = new Vector3(offset.x, offset.y, offset.z + cell_size.y * i); //Позиция объекта + отступ с учетом размера
            points_y[i].parent = cell_parent_y; //родитель
            points_y[i].name = i + "";


            points_y2[i] = new GameObject().transform;
            // points_y2 mirror points_y along the far x edge, at x = offset.x + cell_size.x *
            // cell_count.x.
            points_y2[i].position = new Vector3(offset.x + cell_size.x * cell_count.x, offset.y, offset.z + cell_size.y * i); //Позиция объекта + отступ с учетом размера
            points_y2[i].parent = cell_parent_y; //родитель
            points_y2[i].name = i + "_z";
        }
    }
}
