/*
 * Runs three need bars (hunger, energy, mood) and three aim slots. Needs is owned by the manager:
 * it loads its levels from PlayerPrefs, decays them each frame while isRemoving_needs is set, and
 * eases them toward targets set by Add_hungry, Add_energy and Complete_aim. An aim is a
 * four-character id made of a two-digit type index followed by a two-digit element index.
 * GenerateAIM chooses the next aim for a slot and waits a random pause in a coroutine, then
 * Take_aim shows it. Update polls the PlayerPrefs key id_complete_aim for a completed slot and
 * raises mood; when that rise ends, Needs calls GenerateAIM for the same slot and Update clears
 * the slot's UI.
 */
using UnityEngine;
using System.Collections;
using SmartLocalization;
using UnityEngine.UI;
[System.Serializable]
public class Needs 
{
	/// <summary>
	/// Set by the manager before Needs.Start and used to queue a new aim once a mood rise finishes.
	/// </summary>
	[HideInInspector]public Objectives_manager scr_base;
	public float amount_hungry, amount_energy, amount_mood;
	[HideInInspector] public float new_amount_mood, new_amount_hungry, new_amount_energy;
	public float speed_hungry, speed_energy, speed_mood ;
	public Image image_hungry;
	public Image image_hungry_glow;
	public Image image_energy;
	public Image image_energy_glow;
	public Image image_mood;
	public Image image_mood_glow;
	[HideInInspector] public bool isLerpUp_hungry, isLerpUp_energy, isLerpUp_mood;
	public Localization_module[] localization_modules;
	[HideInInspector]public bool isAim_need_enable=false;

	/// <summary>
	/// Needs is not a MonoBehaviour, so the manager calls this method itself. PlayerPrefs.GetFloat
	/// returns 0 for missing keys, which means a first run starts with empty bars.
	/// </summary>
	public void Start () 
	{
		for(int i=0; i<localization_modules.Length; i++)
		{
			localization_modules[i].Initialization();
		}
		amount_hungry = PlayerPrefs.GetFloat("amount_hungry");
		amount_energy = PlayerPrefs.GetFloat("amount_energy");
		amount_mood   = PlayerPrefs.GetFloat("amount_mood");
		
		image_hungry.fillAmount = amount_hungry;
		image_energy.fillAmount = amount_energy;
		image_mood.fillAmount   = amount_mood;
	}
	public void Update () 
	{
		// Lower mood makes hunger and energy refill faster: mood 0.4 gives (1−0.4)×3 = 1.8.
		float amount_mood_temp = (1-amount_mood)*3;
		if(amount_mood_temp<0){amount_mood_temp=1;}
		if(!isLerpUp_hungry)
		{
			// Each frame subtracts deltaTime/speed×0.01 while the level is above 0.15, then pins
			// it at 0.1; with speed 2 the loss is 0.005 per second, so dropping from 1 to 0.15
			// takes 170 s.
			amount_hungry = amount_hungry>0.15f ? amount_hungry - Time.deltaTime/speed_hungry*0.01f : 0.1f;
		}
		else
		{
			amount_hungry = Mathf.Lerp (amount_hungry, new_amount_hungry, Time.deltaTime/1.2f*amount_mood_temp);
			// The rise ends within 0.005 of its target, and the glow animator is reset and
			// disabled.
			if(amount_hungry>new_amount_hungry-0.005f)
			{
				isLerpUp_hungry = false;
				image_hungry_glow.GetComponent<Animator>().Play ("null");
				image_hungry_glow.enabled = false;
				image_hungry_glow.GetComponent<Animator>().enabled = false;
				isAim_need_enable=false;
			}
		}

		if(!isLerpUp_energy)
		{
			amount_energy = amount_energy>0.15f ? amount_energy - Time.deltaTime/speed_energy*0.01f : 0.1f;
		}
		else
		{
			amount_energy = Mathf.Lerp (amount_energy, new_amount_energy, Time.deltaTime/1.3f*amount_mood_temp);
			// Energy uses a wider 0.013 tolerance to decide that its rise is finished.
			if(amount_energy>new_amount_energy-0.013f)
			{
				isLerpUp_energy = false;
				image_energy_glow.GetComponent<Animator>().Play ("null");
				image_energy_glow.enabled = false;
				image_energy_glow.GetComponent<Animator>().enabled = false;
				isAim_need_enable=false;
			}
		}

		if(!isLerpUp_mood)
		{
			amount_mood = amount_mood>0.15f ? amount_mood - Time.deltaTime/speed_mood*0.01f : 0.1f;
		}
		else
		{
			// Mood rises at a fixed rate, and when it finishes the slot in cur_aim_disable gets a
			// new aim generated.
			amount_mood = Mathf.Lerp (amount_mood, new_amount_mood, Time.deltaTime/1.2f);
			if(amount_mood>new_amount_mood-0.005f)
			{
				isLerpUp_mood = false;
				image_mood_glow.GetComponent<Animator>().Play ("null");
				image_mood_glow.enabled = false;
				image_mood_glow.GetComponent<Animator>().enabled = false;
				scr_base.GenerateAIM(scr_base.cur_aim_disable);
			}
		}

		image_hungry.fillAmount = amount_hungry;
		image_energy.fillAmount = amount_energy;
		image_mood.fillAmount   = amount_mood;
	}
}
public class Objectives_manager : MonoBehaviour{
	public Needs needs;
	public Dream_manager dream_manager;
	public bool isRemoving_needs;
	public Aim[] aims;
	[Tooltip(" 0 - карьера, 1 - работа, 2 - еда, 3 - спортзал")]
	public Aims_type[] aim_types;
	/// <summary>
	/// Holds the last value read from PlayerPrefs. "-1" means no completion and "-2" marks an empty
	/// slot, so those two values never match each other.
	/// </summary>
	public static string id_complete_aim;
	private bool isAim_disable;
	[HideInInspector]public int cur_aim_disable; 
	private Color color_white_alpha = new Color(1,1,1,0);
	[System.Serializable]public class AIM_source
	{
		public Image image_aims;
		public Image image_stars, image_lines;
		public Animator anim_effects;
		public Text aim_description;
	}
	public AIM_source[] aim_sources;
	public GameObject panel_congratulation;
	public Mission_Message message_manager;
	/// <summary>
	/// Per-slot aim ids: "-2" means empty, otherwise a string such as "0203".
	/// </summary>
	[HideInInspector]public string[] id_aim = new string[3];
	private Coroutine[] aim_corotines = new Coroutine[3];
	private struct next_aim{
		public int id_array_aim;
		public int id_element_aim;
	}
	/// <summary>
	/// The aim chosen for each slot while its pause coroutine runs.
	/// </summary>
	next_aim[] next_aims = new next_aim[3];
	private GameUI scr_GameUI;
	void Start () 
	{
		// Clears any pending completion left over from an earlier session, so it cannot complete a
		// freshly shown aim.
		PlayerPrefs.SetString("id_complete_aim", "-1");
		id_complete_aim = "-1";
		// The back-references must be set before each helper's Start runs.
		needs.scr_base = this;
		needs.Start();
		dream_manager.scr_base_Objectives_manager = this;
		dream_manager.Start();

		for(int i=0; i<id_aim.Length; i++)
		{
			id_aim[i] = "-2";
		}
		for(int i=0; i<aim_sources.Length; i++)
		{
			aim_sources[i].image_aims.enabled = false;
			// Each slot's description panel is the text's grandparent.
			aim_sources[i].aim_description.transform.parent.parent.gameObject.SetActive(false);
		}
		for(int i=0; i<aim_types.Length; i++)
		{
			for(int j=0; j<aim_types[i].aims.Length; j++)
			{
				aim_types[i].aims[j].description = LanguageManager.Instance.GetTextValue(aim_types[i].aims[j].key_localization);
			}
		}

	}
	void Update () 
	{
		if(isRemoving_needs)
		{
			needs.Update();
		}

		// Skipped while the congratulation panel is shown or a completed aim is still animating;
		// the break means only one slot completes per frame.
		if(!panel_congratulation.activeSelf && !isAim_disable)
		{
			id_complete_aim=PlayerPrefs.GetString("id_complete_aim");
			for(int i=0;i<id_aim.Length;i++)
			{
				if(id_aim[i]==id_complete_aim)
				{
					Complete_aim(i);
					id_aim[i]="-2";
					Debug.Log("id_aim["+i+"] = "+id_aim[i]);
					break;
				}
			}
		}
		// After the mood rise ends, this clears the completed slot's image, effects and
		// description.
		if(isAim_disable && !needs.isLerpUp_mood)
		{
			aim_sources[cur_aim_disable].anim_effects.Play("Null");
			aim_sources[cur_aim_disable].anim_effects.enabled=false;
			aim_sources[cur_aim_disable].image_aims.enabled = false;
			aim_sources[cur_aim_disable].image_lines.color=color_white_alpha;
			aim_sources[cur_aim_disable].image_stars.color=color_white_alpha;
			aim_sources[cur_aim_disable].aim_description.transform.parent.parent.gameObject.SetActive(false);
			isAim_disable=false;
		}
		dream_manager.Update();
	}

	/// <summary>
	/// Saves the levels that Needs.Start loads next time.
	/// </summary>
	public void OnDestroy () 
	{
		PlayerPrefs.SetFloat("amount_hungry", needs.amount_hungry);
		PlayerPrefs.SetFloat("amount_energy", needs.amount_energy);
		PlayerPrefs.SetFloat("amount_mood", needs.amount_mood);
	}

	public void GenerationAims() {
		GenerateAIM(0);
		GenerateAIM(1);
		GenerateAIM(2);
	}

	public void Complete_aim (int id_aim_compl) 
	{
		id_complete_aim= id_aim[id_aim_compl];
		cur_aim_disable = id_aim_compl;
		isAim_disable=true;
		int id_array_aim   = 0;
		int id_element_aim = 0;
		// The id is split in two: "0203".Remove(2,2) gives "02", which parses to 2, and
		// Remove(0,2) gives "03", which parses to 3. TryParse leaves 0 when parsing fails.
		int.TryParse(id_aim[id_aim_compl].Remove(2,2),out id_array_aim);
		int.TryParse(id_aim[id_aim_compl].Remove(0,2),out id_element_aim);
		// The target is clamped to 1, so mood 0.7 plus 0.5 aims for 1.
		needs.new_amount_mood = Mathf.Clamp01(needs.amount_mood + aim_types[id_array_aim].aims[id_element_aim].add_mood_value);
		needs.isLerpUp_mood = true;
		needs.image_mood_glow.enabled = true;
		needs.image_mood_glow.fillAmount = needs.new_amount_mood;
		needs.image_mood_glow.GetComponent<Animator>().enabled = true;
		needs.image_mood_glow.GetComponent<Animator>().Play ("mood_glow");
		needs.image_mood_glow.GetComponent<AudioSource>().Play();
		aim_sources[id_aim_compl].anim_effects.enabled = true;
		aim_sources[id_aim_compl].anim_effects.Play("Stars");
		PlayerPrefs.SetString("id_complete_aim", "-1");
		// Each completion in slot 2 moves subject_aim forward, up to 5, and GenerateAIM uses that
		// value to pick the next subject aim.
		if(id_aim_compl==2 && PlayerPrefs.GetInt("subject_aim")<5){ PlayerPrefs.SetInt("subject_aim", PlayerPrefs.GetInt("subject_aim")+1);}
	}
	/// <summary>
	/// Values that are zero or negative are ignored, and the glow fill previews the target level.
	/// </summary>
	public void Add_hungry (float add_value) 
	{
		if(add_value>0)
		{
			needs.new_amount_hungry = Mathf.Clamp01(needs.amount_hungry + add_value);
			needs.isLerpUp_hungry = true;
			needs.image_hungry_glow.enabled = true;
			needs.image_hungry_glow.fillAmount = needs.new_amount_hungry;
			needs.image_hungry_glow.GetComponent<Animator>().enabled = true;
			needs.image_hungry_glow.GetComponent<Animator>().Play ("mood_glow");
		}
	}
	public void Add_energy (float add_value) 
	{
		if(add_value>0)
		{
			needs.new_amount_energy = Mathf.Clamp01(needs.amount_energy + add_value);
			needs.isLerpUp_energy = true;
			needs.image_energy_glow.enabled = true;
			needs.image_energy_glow.fillAmount = needs.new_amount_energy;
			needs.image_energy_glow.GetComponent<Animator>().enabled = true;
			needs.image_energy_glow.GetComponent<Animator>().Play ("mood_glow");
		}
	}
	/// <summary>
	/// Subtracts only while the level is above 0.15, so one call can take it below that line. For
	/// example, 0.2 minus 0.1 gives 0.1, sends advice 1, and returns false.
	/// </summary>
	public bool Remove_energy (float remove_value) 
	{
		if(needs.amount_energy>0.15f){needs.amount_energy -= remove_value;}
		if(needs.amount_energy<=0.15f){message_manager.Send_Advise(1);}
		return needs.amount_energy>0.15f ? true : false;
	}
	public bool Remove_hungry (float remove_value) 
	{
		if(needs.amount_hungry>0.15f){needs.amount_hungry -= remove_value;}
		if(needs.amount_hungry<=0.15f){message_manager.Send_Advise(0);}
		return needs.amount_hungry>0.15f ? true : false;
	}
	public void Take_aim (int number_aim, int id_array_aim, int id_element_aim) 
	{
		// Array 2 and element 3 give "02"+"03" = "0203"; indices up to 99 keep the four-character
		// form that Complete_aim splits.
		id_aim[number_aim] = (id_array_aim<10)? "0"+id_array_aim : ""+id_array_aim;
		id_aim[number_aim] += (id_element_aim<10)? "0"+id_element_aim : ""+id_element_aim;
		aim_sources[number_aim].image_aims.enabled = true;
		aim_sources[number_aim].image_aims.sprite = aim_types[id_array_aim].aims[id_element_aim].sprite;
		aim_sources[number_aim].aim_description.transform.parent.parent.gameObject.SetActive(true);
		aim_sources[number_aim].aim_description.text = aim_types[id_array_aim].aims[id_element_aim].description;
		aim_sources[number_aim].anim_effects.enabled = true;
		aim_sources[number_aim].anim_effects.Play("Enable_aim");
		// After 4 s this disables the slot's animator and its AudioSource.
		StartCoroutine (disable_animator_aim(number_aim));
	}
	private IEnumerator disable_animator_aim (int number_aim) 
	{
		yield return new WaitForSeconds(4.0f);
		aim_sources[number_aim].anim_effects.Play("Null");
		aim_sources[number_aim].anim_effects.enabled = false;
		aim_sources[number_aim].anim_effects.GetComponent<AudioSource>().enabled = false;

	}

	public void GenerateAIM (int id_gen_aim) {

		// Finds GameUI on the main camera the first time it is needed.
		if(!scr_GameUI){scr_GameUI = Camera.main.GetComponent<GameUI>();}
		int variant = 0;
		float pause = 0;

		//hungry
		if(id_gen_aim==0 && aim_corotines[0]==null && id_aim[0]=="-2")
		{
			// Runs only when the slot is empty and no pause is pending. Integer Random.Range
			// excludes its maximum, so Range(3,6) gives 3, 4 or 5. Hunger below 0.5 picks aim type
			// 2, elements 0–5; otherwise energy below 0.4 picks type 0, element 2; otherwise type
			// 3, elements 0–3, after a 10–89 s pause.
			if(needs.amount_hungry<0.5f)
			{
				next_aims[0].id_array_aim   = 2;
				next_aims[0].id_element_aim = Random.Range(0, 6);
				pause = Random.Range(3, 6);
			}
			else if(needs.amount_energy<0.4f)
			{
				next_aims[0].id_array_aim   = 0;
				next_aims[0].id_element_aim = 2;
				pause = Random.Range(3, 6);
			}
			else
			{
				next_aims[0].id_array_aim   = 3;
				next_aims[0].id_element_aim = Random.Range(0, 4);
				pause = Random.Range(10, 90);
			}
			aim_corotines[0] = StartCoroutine(aim_pause(pause, 0));
		}
		//Work
		if(id_gen_aim==1 && aim_corotines[1]==null && id_aim[1]=="-2")
		{
			// Splits job indices by saved progress: a job with exp 0 and lvl 0 counts as not
			// started.
			System.Collections.Generic.List<int> counterExp_have = new System.Collections.Generic.List<int>();
			System.Collections.Generic.List<int> counterExp_notHave = new System.Collections.Generic.List<int>();
			for(int i=0; i<scr_GameUI.phone_work_info_elements.Length;i++)
			{
				if(PlayerPrefs.GetFloat(scr_GameUI.phone_work_info_elements[i].pprefs_key_job+"exp")==0 & PlayerPrefs.GetInt(scr_GameUI.phone_work_info_elements[i].pprefs_key_job+"lvl")==0)
				{
					counterExp_notHave.Add(i);
				}
				else
				{
					counterExp_have.Add(i);
				}	
			}
			// Variant 3 keeps type 0, element 3 only while any of the three licence keys is not 3,
			// and otherwise falls back to variant 0. Variant 0 picks type 1 with a random started
			// job's index plus 1, or 1 if no job is started. Variants 1 and 2 choose element 0 or
			// 1 of type 0 depending on which job lists are non-empty.
			variant = UnityEngine.Random.Range(0, 4);
			if(variant==3){ if(PlayerPrefs.GetInt("DrLicence0")!=3 | PlayerPrefs.GetInt("DrLicence1")!=3 | PlayerPrefs.GetInt("DrLicence2")!=3)
				{	next_aims[1].id_array_aim   = 0;
					next_aims[1].id_element_aim = 3;}
				else {variant = 0;}}
			if(variant==0)
			{
				next_aims[1].id_array_aim   = 1;
				next_aims[1].id_element_aim = (counterExp_have.Count>0 ? counterExp_have[UnityEngine.Random.Range(0, counterExp_have.Count)] : 0)+1;
			}
			else if(variant==1)
			{
				next_aims[1].id_array_aim   = 0;
				if(counterExp_notHave.Count>0) {next_aims[1].id_element_aim = 0;}
				else {next_aims[1].id_element_aim = 1;}
			}
			else if(variant==2)
			{
				next_aims[1].id_array_aim   = 0;
				if(counterExp_have.Count>0) {next_aims[1].id_element_aim = 1;}
				else {next_aims[1].id_element_aim = 0;}
			}
			pause = Random.Range(5, 20);
			aim_corotines[1] = StartCoroutine(aim_pause(pause, 1));
		}
		//subject
		if(id_gen_aim==2 && aim_corotines[2]==null && id_aim[2]=="-2")
		{
			// subject_aim values 0–4 map to elements 3, 4, 0, 1 and 2. At 5 the element is drawn
			// at random from 0, 4, 1 and 3. Any other value keeps the previous element.
			int aim_subject = PlayerPrefs.GetInt("subject_aim");
			next_aims[2].id_array_aim = 4;
			if(aim_subject==0){next_aims[2].id_element_aim   = 3;}
			if(aim_subject==1){next_aims[2].id_element_aim   = 4;}
			if(aim_subject==2){next_aims[2].id_element_aim   = 0;}
			if(aim_subject==3){next_aims[2].id_element_aim   = 1;}
			if(aim_subject==4){next_aims[2].id_element_aim   = 2;}
			if(aim_subject==5)
			{
				variant = UnityEngine.Random.Range(0, 4);
				if(variant==0){next_aims[2].id_element_aim   = 0;}
				if(variant==1){next_aims[2].id_element_aim   = 4;}
				if(variant==2){next_aims[2].id_element_aim   = 1;}
				if(variant==3){next_aims[2].id_element_aim   = 3;}
			}
			pause = Random.Range(4, 8);
			aim_corotines[2] = StartCoroutine(aim_pause(pause, 2));
		}
	}
	/// <summary>
	/// Once the wait ends, the aim is shown and the handle is cleared, which lets GenerateAIM start
	/// this slot again.
	/// </summary>
	private IEnumerator aim_pause (float p_timer, int id_aim_cor) 
	{
		yield return new WaitForSeconds(p_timer);
		Take_aim (id_aim_cor, next_aims[id_aim_cor].id_array_aim, next_aims[id_aim_cor].id_element_aim);
		aim_corotines[id_aim_cor] = null;
	}
}
