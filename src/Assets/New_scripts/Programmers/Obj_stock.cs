/*
 * Keeps a count of stored items and shows it by turning placeholder transforms on or off and by
 * updating an optional label. Add_Obj takes a picked-up object, hides it and parents it under this
 * stack, and what else happens depends on the stack's type: some containers pass the object on
 * through SendMessage, a generator refills from canisters, and most stacks raise Count. Remove_Obj
 * lowers the count and hides the matching placeholder; in mixed-collection mode it hides one
 * active object from the first pickable group instead. Text_count builds the label from the
 * prefix, Count and a maximum.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class Obj_stock : MonoBehaviour {

	public Transform[] Stock_obj;
	[Tooltip("if type == Cement_Sand_Stone_Canister_Wood")]public Obj_collection[] collection;
	public int Count;
	public Text text_count;
	public Type_pick_Obj type = Type_pick_Obj.Canister;
	public bool isPickable = true;
	[System.Serializable]
	public class Obj_collection
	{
		public string name;
		public int count_obj;
		public Transform[] obj;
		public Type_pick_Obj type = Type_pick_Obj.Canister;
		public bool isPickable = true;
	}

	[Header("For ConstructionBox")]
	[Tooltip("Изменять только для собираемых объектов из ConstructionBox")]public int maxCount;
	public GameObject plant_place;
	public string name_text_count;

	void Awake () 
	{
		// Shows the first Count placeholders, capped at the array length, and skips null entries;
		// for example, Count 5 with 3 placeholders turns on all 3.
		if(Stock_obj.Length>0)
		{
			if(Count<=Stock_obj.Length)
			{
				for(int i=0;i<Count;i++)
				{
					if(Stock_obj[i])
					{
						Stock_obj[i].gameObject.SetActive(true);
					}
				}
			}
			else
			{
				for(int i=0;i<Stock_obj.Length;i++)
				{
					if(Stock_obj[i])
					{
						Stock_obj[i].gameObject.SetActive(true);
					}
				}
			}
		}
		if(text_count)
		{
			Text_count();
		}
	}

	void Start () 
	{
		if(name_text_count!=string.Empty)
		{
			name_text_count = LanguageManager.Instance.GetTextValue ("name_text_count");
		}
	}

	public void Add_Obj (GameObject obj) 
	{
		// GetHashCode on an enum value returns its underlying integer, so this is the picked
		// object's numeric type, which is then compared with 4 and with Concrete.
		int type_obj_pick = obj.GetComponent<Pick_up_object>().type.GetHashCode();
		if(this.type == Type_pick_Obj.Garbage | this.type == Type_pick_Obj.ConcreteMixer | this.type == Type_pick_Obj.Concrete)
		{
			// Types numbered below 4 go to an AddObj handler on this GameObject; other types are
			// only stored, and Concrete also notifies the grandparent.
			if(type_obj_pick<4)
			{
				obj.SetActive(false);
				obj.transform.SetParent(transform);
				SendMessage ("AddObj",obj);
			}
			else
			{
				if(type_obj_pick==(int)Type_pick_Obj.Concrete)
				{
					transform.parent.parent.SendMessage ("Add_Concrete");
				}
				obj.SetActive(false);
				obj.transform.SetParent(transform);
			}
			// These container types return here, so they never change Count or placeholders.
			return;
		}
		// Count only grows while it is below the placeholder count, and Count-1 then indexes the
		// newly shown placeholder: Count 2 of 4 becomes 3 and Stock_obj[2] appears.
		if(Count<Stock_obj.Length)
		{
			Count++;
			if(text_count)
			{
				Text_count();
			}
			if(Stock_obj.Length>0)
			{
				Stock_obj[Count-1].gameObject.SetActive(true);
			}
			obj.SetActive(false);
			obj.transform.SetParent(transform);
			// The stored object's transform replaces the entry at the same index in every
			// Steal-typed group, so those obj arrays need at least Count entries.
			if(type == Type_pick_Obj.Steal && collection.Length>0)
			{
				for(int i=0;i<collection.Length;i++)
				{
					if(collection[i].type == Type_pick_Obj.Steal)
					{
						collection[i].obj[Count-1] = obj.transform;
					}
				}
			}
		}
		// No upper bound is checked here; the label shows maxCount as the limit.
		if(type == Type_pick_Obj.ConstructionBox)
		{
				Count++;
				if(text_count)
				{
					Text_count();
				}
				obj.SetActive(false);
				obj.transform.SetParent(transform);
		}
		// A generator uses up a canister by sending Refill to its own GameObject, and Count stays
		// the same.
		if(type == Type_pick_Obj.Generator && type_obj_pick==(int)Type_pick_Obj.Canister)
		{
			obj.SetActive(false);
			SendMessage ("Refill");
			obj.transform.SetParent(transform);
		}
	}

	/// <summary>
	/// Returns the type of the first group that still holds objects and is pickable. If Count is
	/// zero or no group qualifies, it returns Cement_Sand_Stone_Canister_Wood.
	/// </summary>
	public Type_pick_Obj type_pick_up_collection () 
	{
		Type_pick_Obj type_obj = Type_pick_Obj.Cement_Sand_Stone_Canister_Wood;

		if(Count>0)
		{
			for (int i = 0; i < collection.Length; i++) 
			{
				if(collection[i].count_obj>0 && collection[i].isPickable)
				{
					type_obj = collection[i].type;
					break;
				}
			}
		}
		return type_obj;
	}

	public void Remove_Obj () 
	{
		int load = 0;
		// Takes one unit: it scans the first pickable, non-empty group from the end, hides its
		// last active object, and sets load so the outer loop stops. This branch does not refresh
		// the label.
		if(type == Type_pick_Obj.Cement_Sand_Stone_Canister_Wood)
		{
			if(Count>0)
			{
				Count--;
				for (int i = 0; i < collection.Length; i++) 
				{
					if(load==1)
					{
						break;
					}
					if(collection[i].count_obj>0 && collection[i].isPickable)
					{
						for (int j = collection[i].obj.Length-1; j >=0 ; j--) 
						{
							if(collection[i].obj[j].gameObject.activeSelf)
							{
								collection[i].obj[j].gameObject.SetActive(false);
								collection[i].count_obj--;
								load++;
								break;
							}
						}
					}
				}
			}
		}
		else if(Count>0 && !(type == Type_pick_Obj.Water))
		{
			// Water stacks skip this branch. After the decrement, Count is the index to hide: 3
			// becomes 2, which hides Stock_obj[2].
			Count--;
			if(text_count)
			{
				Text_count();
			}
			if(Count<=Stock_obj.Length)
			{
				// WorkForm and Garbage stacks ask the grandparent to remove the parent object
				// instead of hiding a placeholder.
				if(type == Type_pick_Obj.WorkForm|type == Type_pick_Obj.Garbage)
				{
					transform.parent.parent.SendMessage ("Remove", transform.parent.gameObject);
				}
				else if(Stock_obj.Length>0)
				{
					Stock_obj[Count].gameObject.SetActive(false);
				}
			}
		}
	}
	/// <summary>
	/// Hides every placeholder but leaves Count and the label unchanged.
	/// </summary>
	public void Clean_obj () 
	{
		for(int i=0;i<Stock_obj.Length;i++)
		{
			if(Stock_obj.Length>0)
			{
				Stock_obj[i].gameObject.SetActive(false);
			}
		}
	}
	/// <summary>
	/// Sets Count directly and shows the first _count placeholders, so _count must not exceed
	/// Stock_obj.Length, and text_count must be assigned because Text_count is called
	/// unconditionally.
	/// </summary>
	public void Enable_obj (int _count) 
	{
		Count = _count;
		for(int i=0;i<Count;i++)
		{
			if(Stock_obj.Length>0)
			{
				Stock_obj[i].gameObject.SetActive(true);
			}
		}
		Text_count();
	}
	public void Plant_place_active (bool isActive_place) 
	{
		plant_place.SetActive(isActive_place);
	}
	/// <summary>
	/// The active state of the first element decides the direction, and all elements switch
	/// together with tags reset to Untagged. In collection mode each object changes its group count
	/// and Count by one.
	/// </summary>
	[ContextMenu("Enable_Disable_obj")]
	public void Enable_Disable_obj () 
	{

		if(type == Type_pick_Obj.Cement_Sand_Stone_Canister_Wood)
		{
			if(!collection[0].obj[0].gameObject.activeSelf)
			{
				for(int i=0;i<collection.Length;i++)
				{
					for(int j=0;j<collection[i].obj.Length;j++)
					{
						collection[i].obj[j].gameObject.SetActive(true);
						collection[i].obj[j].tag="Untagged";
						collection[i].count_obj++;
						Count++;
					}
				}
			}
			else
			{
				for(int i=0;i<collection.Length;i++)
				{
					for(int j=0;j<collection[i].obj.Length;j++)
					{
						collection[i].obj[j].gameObject.SetActive(false);
						collection[i].obj[j].tag="Untagged";
						collection[i].count_obj--;
						Count--;
					}
				}
			}
		}
		else if(!Stock_obj[0].gameObject.activeSelf)
		{
			for(int i=0;i<Stock_obj.Length;i++)
			{
				Stock_obj[i].gameObject.SetActive(true);
				Stock_obj[i].tag="Untagged";
			}
		}
		else
		{
			for(int i=0;i<Stock_obj.Length;i++)
			{
				Stock_obj[i].gameObject.SetActive(false);
				Stock_obj[i].tag="Untagged";
			}
		}
	}

	/// <summary>
	/// White when stock remains, red when empty. The denominator is maxCount if it is positive,
	/// otherwise the placeholder count, giving for example prefix + "3/5".
	/// </summary>
	public void Text_count () 
	{
		if(Count>0)
		{
			text_count.color = Color.white;
		}
		else
		{
			text_count.color = Color.red;
		}
		if(maxCount>0)
		{
			text_count.text = name_text_count+Count+"/"+maxCount;
		}
		else
		{
			text_count.text = name_text_count+Count+"/"+Stock_obj.Length;
		}
	}
}
