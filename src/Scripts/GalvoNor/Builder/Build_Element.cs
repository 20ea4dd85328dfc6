/*
 * Moves one buildable element through numbered stages. Action is the only place a stage is
 * applied: it re-tags the children of every workform, swaps materials, shows or hides the progress
 * rows and the element's own mesh, then reports itself to its parent through
 * SendMessage("Save_BuildElement"). Plant and Remove take the workform object that was acted on,
 * update workform_Count and advance to stage 2 or 5 when the count reaches the array length or
 * zero. Add_Concrete fills concreteCount and advances to stage 3. Awake must run before any of
 * these, since it caches the mesh renderer and fills the counters.
 */
using UnityEngine;
using UnityEngine.UI;

public class Build_Element : MonoBehaviour {

    [HideInInspector]
    public Pool pool; //ссылка на скрипт пула

    private GameObject inst_obj; //Переменная вспомогательная про хранению в ней на время объектов

    public int concreteMaxCount; //максимально необходимо количество бетона
    [HideInInspector]
    public int concreteCount;//сколько его есть
    public MeshRenderer[] workforms;//Рабочие формы для установкит материалов

    public Material plant;//Материал для работ по посадке (размечается место)
    public Material place;//Материал для работ по закладке (конечный свет или выливка бетона)
    public AudioSource ASource;//Звуковой источник
    public AudioClip[] clip_Plant;//Все клипы для засаживания формы.
    private MeshRenderer my_MeshRenderer;//Меш рендерер этого Build_Element
    [HideInInspector]
    public int workform_Count; //сколько форм уже разместили
    [HideInInspector]
    public int state; //состояние установки (задавать через функцию Action)
    /// <summary>
    /// texts[0] shows placed workforms and texts[1] shows concrete. Action treats the grandparent
    /// of texts[0] as the whole panel, and the parents of texts[0], texts[1] and texts[3] as
    /// separate rows.
    /// </summary>
    public Text[] texts;//Тексты для зфполнения сколько, например в лопатке, сколько анселей etc
    public Image processing_line;//Строка по которой движется полоска закладки
    private float processing;


    private void Awake() {
        my_MeshRenderer = GetComponent<MeshRenderer>();
        processing = 0;
        // The check lets an element have no UI at all. Stages 1 to 4 index texts without this
        // check, so elements driven into those stages need the array filled.
        if (texts.Length > 0) {
            texts[0].text = workform_Count + "/" + workforms.Length;
            texts[1].text = concreteCount + "/" + concreteMaxCount;
            processing_line.fillAmount = 0;
            processing = 0;
        }

        // Needs a main camera that carries a Pool component.
        pool = Camera.main.GetComponent<Pool>();
    }
    void Start() {
    }


    void Update() {
    }



    /// <summary>
    /// Looks for the workform whose GameObject is go; if none matches, nothing changes. Only the
    /// first match is handled.
    /// </summary>
    void Plant(GameObject go) {

        for (int i = 0; i < workforms.Length; i++) {
            if (workforms[i].gameObject == go) {
                for (int n = 0; n < workforms[i].transform.childCount; n++) {
                    // Clears the Plant_Place tag that stage 1 gave these children.
                    workforms[i].transform.GetChild(n).gameObject.tag = "Untagged";
                }
                ASource.clip = clip_Plant[Random.Range(0, clip_Plant.Length)];
                ASource.Play();
                workforms[i].material = place;
                workform_Count++;
                texts[0].text = workform_Count + "/" + workforms.Length;
                // Example with 4 workforms: the fourth plant shows 4/4 and switches to stage 2.
                if (workform_Count == workforms.Length) {
                    Action(2);
                }
                break;
            }
        }
    }


    //Добавлить Бетон
    void Add_Concrete() {
        // Example with max 6: the count goes 0, 2, 4, 6, and at 6 stage 3 starts. Later calls do
        // nothing, because 6 is not below 6.
        if (concreteCount < concreteMaxCount) {
            concreteCount += 2;
            texts[1].text = concreteCount + "/" + concreteMaxCount;
            if (concreteCount >= concreteMaxCount) {
                Action(3);
            }

        }
    }

    /// <summary>
    /// Mirrors Plant, but switches off only the renderer and keeps the object active. Stage 4 set
    /// the count to the full length, so removing every workform brings it to zero and starts stage
    /// 5.
    /// </summary>
    void Remove(GameObject go) {
        for (int i = 0; i < workforms.Length; i++) {
            if (workforms[i].gameObject == go) {
                for (int n = 0; n < workforms[i].transform.childCount; n++) {
                    workforms[i].transform.GetChild(n).gameObject.tag = "Untagged";
                }
                workforms[i].enabled = false;
                workform_Count--;
                if (workform_Count <= 0) {
                    Action(5);
                }
                break;
            }
        }
    }
    //id_элемент = 0 выкл
    //id_элемент = 1  палка
    //id_элемент = 2  бетон
    //id_элемент = 3  бетон закладка
    //id_элемент = 4  дрова
    //id_элемент = 5  чистая
    // id элемента
    public void Action(int id_action) {

        // Set first so that the save call at the end reports the new value.
        state = id_action;

        // Stage 0 hides the workforms, the element mesh and both UI rows.
        if (id_action == 0) {
            for (int i = 0; i < workforms.Length; i++) {
                workforms[i].gameObject.SetActive(false);
            }
            my_MeshRenderer.enabled = false;
            if (texts.Length > 0) {
                texts[0].transform.parent.parent.gameObject.SetActive(false);
                texts[1].transform.parent.gameObject.SetActive(false);
            }
        }

        // Stage 1 marks every workform child as a Plant_Place target with the marking material,
        // and shows the panel with the workform-count row.
        if (id_action == 1) {
            for (int i = 0; i < workforms.Length; i++) {
                workforms[i].gameObject.SetActive(true);
                for (int n = 0; n < workforms[i].transform.childCount; n++) {
                    workforms[i].transform.GetChild(n).gameObject.tag = "Plant_Place";
                }
                workforms[i].material = plant;
            }
            if (my_MeshRenderer.enabled) {
                my_MeshRenderer.enabled = false;
            }
            texts[0].transform.parent.parent.gameObject.SetActive(true);
            texts[0].transform.parent.gameObject.SetActive(true);

        }
        // Stage 2 turns the children into Stock objects of type Concrete, so each child must carry
        // an Obj_stock. The count row is swapped for the concrete row.
        if (id_action == 2) {
            for (int i = 0; i < workforms.Length; i++) {
                workforms[i].gameObject.SetActive(true);
                for (int n = 0; n < workforms[i].transform.childCount; n++) {
                    workforms[i].transform.GetChild(n).gameObject.tag = "Stock";
                    workforms[i].transform.GetChild(n).GetComponent<Obj_stock>().type = Type_pick_Obj.Concrete;
                }
                workforms[i].material = place;
            }
            if (my_MeshRenderer.enabled) {
                my_MeshRenderer.enabled = false;
            }
            texts[0].transform.parent.parent.gameObject.SetActive(true);
            texts[0].transform.parent.gameObject.SetActive(false);
            texts[1].transform.parent.gameObject.SetActive(true);
        }

        // Stage 3 makes the children inert and hides the panel and the concrete row.
        if (id_action == 3) {
            for (int i = 0; i < workforms.Length; i++) {
                workforms[i].gameObject.SetActive(true);
                for (int n = 0; n < workforms[i].transform.childCount; n++) {
                    workforms[i].transform.GetChild(n).gameObject.tag = "Untagged";
                }
                workforms[i].material = place;
            }
            texts[0].transform.parent.parent.gameObject.SetActive(false);
            texts[1].transform.parent.gameObject.SetActive(false);
        }

        // Stage 4 refills the count and turns every workform into a stock again. The element's own
        // mesh becomes visible.
        if (id_action == 4) {
            workform_Count = workforms.Length;
            Type_pick_Obj put;
            for (int i = 0; i < workforms.Length; i++) {
                workforms[i].gameObject.SetActive(true);
                // Random.Range(0, 5) returns 0 to 4, so roughly one workform in five becomes
                // Garbage. All children of that workform share the chosen type.
                if (Random.Range(0, 5) == 1) {
                    put = Type_pick_Obj.Garbage;
                }
                else {
                    put = Type_pick_Obj.WorkForm;
                }
                for (int n = 0; n < workforms[i].transform.childCount; n++) {
                    workforms[i].transform.GetChild(n).gameObject.tag = "Stock";
                    workforms[i].transform.GetChild(n).GetComponent<Obj_stock>().type = put;
                    workforms[i].transform.GetChild(n).GetComponent<Obj_stock>().Count++;
                }
                workforms[i].material = place;
                
            }
            texts[0].transform.parent.parent.gameObject.SetActive(true);            
            texts[3].transform.parent.gameObject.SetActive(true);
            my_MeshRenderer.enabled = true;
        }
		// Stage 5 keeps the workforms active but invisible and untagged, and shows only the
		// element mesh.
		if (id_action == 5){
			for (int i = 0; i < workforms.Length; i++) {
				
				if (!workforms[i].gameObject.activeSelf){
                    workforms[i].gameObject.SetActive(true);
				}
                if (workforms[i].enabled){
					workforms[i].enabled = false;
                }
                for (int n = 0; n < workforms[i].transform.childCount; n++) {
                    workforms[i].transform.GetChild(n).gameObject.tag = "Untagged";
                }
            }
            if (texts.Length>0 && texts[0].transform.parent.parent.gameObject.activeSelf){
				
				texts[0].transform.parent.parent.gameObject.SetActive(false);
            }
			my_MeshRenderer.enabled = true;
        }

		// Uses the default SendMessage options, so a parent without a Save_BuildElement receiver
		// produces an error.
		transform.parent.SendMessage("Save_BuildElement", this);
    }


	//Отключить/включить этот элемент
    public void Disable_enable_element(bool isEnable) {
        for (int i = 0; i < workforms.Length; i++) {
            workforms[i].gameObject.SetActive(isEnable);
        }
        GetComponent<MeshRenderer>().enabled = isEnable;
        if (texts.Length > 0) {
            texts[0].transform.parent.parent.gameObject.SetActive(isEnable);
        }
    }
}
