/*
 * Streams pooled prefab instances in and out around a tracked transform on a flat grid of cells.
 * In the editor, context-menu commands build marker objects for the grid, bake the children of
 * source parents into per-cell lists of prefab name plus transform, and rebuild them back into the
 * scene. At runtime Update finds the target's cell from its x and z position and builds a set of
 * neighbouring cell ids. Generate_map_sources compares that set with the previous one and queues
 * Phased_load entries into load_go and unload_go. Update then drains at most one entry from each
 * queue every intermediate_time seconds, taking objects through Instantiate_obj and parking
 * unloaded ones at unused_position, which is also how the pool recognises a free object.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class map_generator : MonoBehaviour
{
	/// <summary>
	/// One grid cell's baked content; map_source is indexed by cell id. isLoad is set while the
	/// cell is in the current neighbour set, so Generate_map_sources queues its objects only once.
	/// </summary>
	[Serializable]
	public class Temp_map_sell_source
	{
		[HideInInspector]
		public bool isLoad;
		public List<Temp_map_source> source = new List<Temp_map_source> ();
	}
	/// <summary>
	/// All placements of one prefab within a cell; target_name is both the Resources prefab name
	/// and the key matched against a pool entry's inspector_name.
	/// </summary>
	[Serializable]
	public class Temp_map_source
	{
		public string target_name;
		public List<Temp_Transform> target_transform = new List<Temp_Transform>();
	}
	/// <summary>
	/// Pairs a prefab name with a scene parent; Generate_sources bakes that parent's children, and
	/// ReGenerate_sources spawns objects back under it.
	/// </summary>
	[Serializable]
	public class Temp_map_cell_obj
	{
		public string target_name;
		public GameObject father_target_objects;
	}
	/// <summary>
	/// One baked placement. isLoaded is true while go holds a placed pool object. isDelete marks a
	/// placement whose cell left the neighbour set, so Update skips its pending load or parks its
	/// loaded object.
	/// </summary>
	[Serializable]
	public class Temp_Transform
	{
		[HideInInspector]
		public bool isLoaded;
		[HideInInspector]
		public bool isDelete;
		[HideInInspector]
		public GameObject go;
		public Vector3 position;
		public Quaternion rotation;
		public Vector3 localScale;
	}

	/// <summary>
	/// Address of one Temp_Transform as indices into map_source, then its source list, then that
	/// source's target_transform list.
	/// </summary>
	[Serializable]
	public class Phased_load
	{
		public int id_cell;
		public int id_source;
		public int id_transform;
	}

	/// <summary>
	/// Cells along x and along z (the y component is used for z); ids run row by row, id = row *
	/// cell_count.x + column.
	/// </summary>
	public Vector2 cell_count;
	public Vector2 cell_size;
	public float min_gen_heigh;
	public float max_gen_heigh;
	/// <summary>
	/// Reciprocals of cell_size, set in Awake so Update can multiply instead of divide.
	/// </summary>
	Vector2 cell_size_decimal;
	/// <summary>
	/// Idle pooled objects wait here; Instantiate_obj treats an object at exactly this position as
	/// free.
	/// </summary>
	public Vector3 unused_position;

	public Transform pre_target;
	/// <summary>
	/// Tracked transform; Update copies pre_target into it whenever it is empty and the timer has
	/// expired.
	/// </summary>
	Transform target;

	int id_cell;
	/// <summary>
	/// Starts at -1 so the first frame inside the height band always counts as a cell change.
	/// </summary>
	int id_cell_old = -1;

	[Tooltip("Generate object in 6 forward cells")]
	[Header("---------Not working---------")]
	public bool isGenerate_in_forward_cells;
	/// <summary>
	/// Neighbour cell ids for the current and the previous selection. Nine entries hold the 3x3
	/// block; Awake shrinks both arrays to six in forward mode.
	/// </summary>
	int[] new_id_cells = new int[9];
	int[] old_id_cells = new int[9];
	/// <summary>
	/// Forward mode only: the 3x3 block ordered so that indices 0-7 walk around the ring of
	/// neighbours and index 8 is the centre.
	/// </summary>
	int[] temp_id_cells;
	int temp_id_rotation;
	float temp_rotation;
	/// <summary>
	/// Next Time.time at which one queue step may run, or at which target is retried from
	/// pre_target.
	/// </summary>
	float t_time = 1;
	public bool isDebug_mod;
	/// <summary>
	/// Seconds between queue steps; at 0.03 each queue loads or parks roughly 33 objects per
	/// second.
	/// </summary>
	public float intermediate_time = 0.03f;

	public List<Temp_map_cell_obj> map_cell_obj;		// используется только при редактировании
	public List<Temp_map_sell_source> map_source;
	/// <summary>
	/// FIFO queues filled by Generate_map_sources and consumed from index 0 by Update.
	/// </summary>
	[HideInInspector]
	public List<Phased_load> load_go;
	[HideInInspector]
	public List<Phased_load> unload_go;

	[HideInInspector]
	public Transform cell_parent;
	[HideInInspector]
	public Transform cell_parent_x;
	[HideInInspector]
	public Transform cell_parent_y;
	[HideInInspector]
	public Transform[] points_x;
	[HideInInspector]
	public Transform[] points_x2;
	[HideInInspector]
	public Transform[] points_y;
	[HideInInspector]
	public Transform[] points_y2;
	public Color gizmo_color = Color.blue;
	/// <summary>
	/// One entry per prefab name, found by inspector_name in Instantiate_obj; Generate_sources
	/// rebuilds this list.
	/// </summary>
	public List<main_pool> pool;


	void Awake ()
	{
		cell_size_decimal = new Vector2 (1/cell_size.x,1/cell_size.y);
		// Forward mode uses six selected ids plus a nine-entry ring to choose them from.
		if (isGenerate_in_forward_cells) {
			new_id_cells = new int[6];
			old_id_cells = new int[6];
			temp_id_cells = new int[9];
		}
	}
	void Update ()
	{
		if (target) {
			// Cells stream only while the target's height is within the band; outside it the
			// queues are not drained either.
			if (target.position.y >= min_gen_heigh & target.position.y <= max_gen_heigh) {
				// Example: cell_size (10,10), cell_count.x 20, target at x=35, z=42: row 4, column
				// 3, id = 4*20+3 = 83. The int casts truncate toward zero.
				id_cell = (int)(target.transform.position.z * cell_size_decimal.y) * (int)cell_count.x + 
							(int)(target.transform.position.x * cell_size_decimal.x);


				if (isGenerate_in_forward_cells) {
					// Reduces the yaw to [0,360) and splits it into eight 45-degree sectors
					// centred on multiples of 45. Example: yaw 100 gives (100+22.5)/45 = 2.72,
					// sector 2; yaw 350 gives 8.27, which is wrapped to sector 0 below.
					temp_rotation = target.rotation.eulerAngles.y * (0.0027777778f);
					temp_rotation = (temp_rotation - (int)temp_rotation) * 360;
					temp_id_rotation = (int)((temp_rotation + 22.5f) * (0.022222223f));
					if (temp_id_rotation >= 8) {
						temp_id_rotation = 0;
					}
					// The facing cell is read from temp_id_cells as it stood before the rebuild
					// below.
					new_id_cells [1] = temp_id_cells [temp_id_rotation];
					// The ring is rebuilt only when the target's cell changes; consecutive indices
					// are adjacent cells, so sector ±1 and ±2 pick the cells beside the facing
					// one.
					if (id_cell_old != id_cell) {
						temp_id_cells [7] = id_cell + (int)cell_count.x - 1;		// left-back
						temp_id_cells [0] = id_cell + (int)cell_count.x;		// center-back
						temp_id_cells [1] = id_cell + (int)cell_count.x + 1;		// right-back
						temp_id_cells [6] = id_cell - 1;						// left-center
						temp_id_cells [8] = id_cell;							// center-center
						temp_id_cells [2] = id_cell + 1;						// right-center
						temp_id_cells [5] = id_cell - (int)cell_count.x - 1;	// left-forward
						temp_id_cells [4] = id_cell - (int)cell_count.x;		// center-forward
						temp_id_cells [3] = id_cell - (int)cell_count.x + 1;	// right-forward
					}

					// A new selection is made only when the facing cell changes: the facing cell,
					// two ring neighbours on each side and the centre, six ids in all.
					if (old_id_cells [1] != new_id_cells [1]) {
						new_id_cells [0] = temp_id_cells [temp_id_rotation -1 == -1 ? 7 : temp_id_rotation - 1];
						new_id_cells [2] = temp_id_cells [temp_id_rotation + 1 == 8 ? 0 : temp_id_rotation + 1];

							
						// Offsets wrap around the eight-entry ring: sector 0 minus 2 becomes 6,
						// sector 1 becomes 7; below, sector 7 plus 2 becomes 1 and sector 6
						// becomes 0.
						new_id_cells [4] = temp_id_cells [temp_id_rotation - 2 == -2 ? 6 : temp_id_rotation - 2 == -1 ? 7 : temp_id_rotation - 2];
						new_id_cells [5] = temp_id_cells [temp_id_rotation + 2 == 9 ? 1 : temp_id_rotation + 2 == 8 ? 0 : temp_id_rotation + 2];
						new_id_cells [3] = temp_id_cells [8];
						if (isDebug_mod) {
							Debug.Log (temp_id_rotation - 2 == -2 ? 6 : temp_id_rotation - 2 == -1 ? 7 : temp_id_rotation - 2);
							Debug.Log (temp_id_rotation - 1 == -1 ? 7 : temp_id_rotation - 1);
							Debug.Log (temp_id_rotation);
							Debug.Log (temp_id_rotation + 1 == 8 ? 0 : temp_id_rotation + 1);
							Debug.Log (temp_id_rotation + 2 == 9 ? 1 : temp_id_rotation + 2 == 8 ? 0 : temp_id_rotation + 2);
						}
						// Must run before old_id_cells is overwritten, since it compares the old
						// selection with the new one.
						Generate_map_sources ();

						old_id_cells [0] = new_id_cells [0];
						old_id_cells [1] = new_id_cells [1];
						old_id_cells [2] = new_id_cells [2];
						old_id_cells [3] = new_id_cells [3];
						old_id_cells [4] = new_id_cells [4];
						old_id_cells [5] = new_id_cells [5];
					}

				} else {
					// Default mode selects the 3x3 block around the target's cell; ids below 0 or
					// past map_source are skipped by Generate_map_sources.
					if (id_cell_old != id_cell) {
						new_id_cells [0] = id_cell + (int)cell_count.x - 1;		// left-back
						new_id_cells [1] = id_cell + (int)cell_count.x;		// center-back
						new_id_cells [2] = id_cell + (int)cell_count.x + 1;		// right-back
						new_id_cells [3] = id_cell - 1;						// left-center
						new_id_cells [4] = id_cell;							// center-center
						new_id_cells [5] = id_cell + 1;						// right-center
						new_id_cells [6] = id_cell - (int)cell_count.x - 1;	// left-forward
						new_id_cells [7] = id_cell - (int)cell_count.x;		// center-forward
						new_id_cells [8] = id_cell - (int)cell_count.x + 1;	// right-forward

						Generate_map_sources ();

						old_id_cells [0] = new_id_cells [0];
						old_id_cells [1] = new_id_cells [1];
						old_id_cells [2] = new_id_cells [2];
						old_id_cells [3] = new_id_cells [3];
						old_id_cells [4] = new_id_cells [4];
						old_id_cells [5] = new_id_cells [5];
						old_id_cells [6] = new_id_cells [6];
						old_id_cells [7] = new_id_cells [7];
						old_id_cells [8] = new_id_cells [8];
					}
				}
				id_cell_old = id_cell;

				// Throttled drain: one load and one unload per intermediate_time at most.
				if(t_time < Time.time)
				{
					if(load_go.Count>0)
					{
						// If the placement is still wanted, take a pooled object and apply the
						// baked position, rotation and scale. Otherwise its cell left before the
						// load ran, so the flag is reset and the entry dropped.
						if (!map_source [load_go[0].id_cell].source [load_go[0].id_source].target_transform [load_go[0].id_transform].isDelete) 
						{
							map_source [load_go[0].id_cell].source [load_go[0].id_source].target_transform [load_go[0].id_transform].go = Instantiate_obj(map_source [load_go[0].id_cell].source [load_go[0].id_source].target_name);
							map_source [load_go[0].id_cell].source [load_go[0].id_source].target_transform [load_go[0].id_transform].go.transform.position =
								map_source [load_go[0].id_cell].source [load_go[0].id_source].target_transform [load_go[0].id_transform].position;
							map_source [load_go[0].id_cell].source [load_go[0].id_source].target_transform [load_go[0].id_transform].go.transform.rotation =
								map_source [load_go[0].id_cell].source [load_go[0].id_source].target_transform [load_go[0].id_transform].rotation;
							map_source [load_go[0].id_cell].source [load_go[0].id_source].target_transform [load_go[0].id_transform].go.transform.localScale =
								map_source [load_go[0].id_cell].source [load_go[0].id_source].target_transform [load_go[0].id_transform].localScale;
							map_source [load_go[0].id_cell].source [load_go[0].id_source].target_transform [load_go[0].id_transform].isLoaded = true;
							load_go.RemoveAt (0);
						}
						else 
						{
							map_source [load_go[0].id_cell].source [load_go[0].id_source].target_transform [load_go[0].id_transform].isDelete = false;
							load_go.RemoveAt (0);
						}
					}
					if(unload_go.Count>0)
					{
						// The object is parked only if isDelete is still set; if the cell was
						// re-entered in between, Generate_map_sources cleared the flag and the
						// object stays. Moving it to unused_position hands it back to the pool.
						if (map_source [unload_go[0].id_cell].source [unload_go[0].id_source].target_transform [unload_go[0].id_transform].isDelete)
						{
							map_source [unload_go[0].id_cell].source [unload_go[0].id_source].target_transform [unload_go[0].id_transform].go.transform.position = unused_position;
							map_source [unload_go[0].id_cell].source [unload_go[0].id_source].target_transform [unload_go[0].id_transform].isDelete = false;
							map_source [unload_go[0].id_cell].source [unload_go[0].id_source].target_transform [unload_go[0].id_transform].isLoaded = false;
						}
						unload_go.RemoveAt (0);
					}

					t_time = Time.time + intermediate_time;
				}
			}
		} else if (t_time < Time.time) {
			target = pre_target;
			t_time = Time.time + intermediate_time;

		}
	}

	/// <summary>
	/// Same cell formula as Update but dividing by cell_size, so it does not depend on values set
	/// in Awake.
	/// </summary>
	int calculated_id_cell(Transform _target)
	{
		return (int)(_target.transform.position.z / cell_size.y) * (int)cell_count.x + 
											(int)(_target.transform.position.x / cell_size.x);
	}

	/// <summary>
	/// Two passes. First, every old id absent from the new selection and inside map_source queues
	/// an unload for each loaded placement, flags all its placements isDelete and clears isLoad.
	/// Second, every new in-range cell not yet loaded clears isDelete on placements still loaded,
	/// queues loads for the rest and sets isLoad. Example: stepping one column in default mode
	/// drops three cells, adds three, and leaves the six shared cells untouched because their
	/// isLoad is already true.
	/// </summary>
	void Generate_map_sources()
	{
		int check_in_new_id = 0;
		for (int i = 0; i < new_id_cells.Length; i++) {		// проверяем есть ли старые в новой выборочке
			check_in_new_id = 0;

			for (int i2 = 0; i2 < new_id_cells.Length; i2++) {
				if (old_id_cells [i] == new_id_cells [i2]) {
					check_in_new_id++;
				}
			}

			// Only a zero match count matters; the old id is absent from the new selection.
			if (check_in_new_id == 0 && old_id_cells [i] >= 0 && old_id_cells [i] < map_source.Count) {

				for (int j = 0; j < map_source [old_id_cells [i]].source.Count; j++) {
					for (int k = 0; k < map_source [old_id_cells [i]].source [j].target_transform.Count; k++) {
						if (map_source [old_id_cells [i]].source [j].target_transform [k].isLoaded) {
							unload_go.Add (new Phased_load ());
							unload_go [unload_go.Count - 1].id_cell = old_id_cells [i];
							unload_go [unload_go.Count - 1].id_source = j;
							unload_go [unload_go.Count - 1].id_transform = k;
						}
						// Also flags placements still waiting in load_go, so Update discards their
						// load.
						map_source [old_id_cells [i]].source [j].target_transform [k].isDelete = true;
					}
				}
				map_source [old_id_cells [i]].isLoad = false;
			}
		}

		for (int id_cell = 0; id_cell < new_id_cells.Length; id_cell++) {
			if (new_id_cells [id_cell] < map_source.Count && new_id_cells [id_cell] >= 0 && !map_source [new_id_cells [id_cell]].isLoad) {
				for (int _source = 0; _source < map_source [new_id_cells [id_cell]].source.Count; _source++) {
					for (int _transform = 0; _transform < map_source [new_id_cells [id_cell]].source [_source].target_transform.Count; _transform++) {
						// The cell was re-entered before its unload ran; clearing isDelete makes
						// Update drop the pending unload.
						if (map_source [new_id_cells [id_cell]].source [_source].target_transform [_transform].isLoaded) {
							map_source [new_id_cells [id_cell]].source [_source].target_transform [_transform].isDelete = false;
						} else {
							// If an earlier load for this placement is still queued with isDelete
							// set, Update drops that one and clears the flag first, so this newer
							// entry is the one that loads it.
							load_go.Add (new Phased_load ());
							load_go [load_go.Count - 1].id_cell = new_id_cells [id_cell];
							load_go [load_go.Count - 1].id_source = _source;
							load_go [load_go.Count - 1].id_transform = _transform;
						}
					}
				}


				map_source [new_id_cells [id_cell]].isLoad = true;
			}
		}
	}


	/// <summary>
	/// Replaces any previous marker tree with new marker objects. For cell_count (3,2) and
	/// cell_size (10,10): points_x at x=0,10,20 paired with copies at z=20, and points_y at z=0,10
	/// paired with copies at x=30.
	/// </summary>
	[ContextMenu("Generate_Grid")]
	void Generate_grid()
	{
		if (cell_parent) {
			DestroyImmediate (cell_parent.gameObject);
		}	
		cell_parent = new GameObject ().transform;
		cell_parent.parent = transform;
		cell_parent.gameObject.AddComponent<Gizmo_map_cells>().gizmo_color = gizmo_color;
		cell_parent.name = "cell_parent";
		cell_parent_x = new GameObject ().transform;
		cell_parent_x.parent = cell_parent;
		cell_parent_x.name = "cell_parent_x";
		cell_parent_y = new GameObject ().transform;
		cell_parent_y.parent = cell_parent;
		cell_parent_y.name = "cell_parent_y";
		points_x = new Transform[(int)cell_count.x];
		points_x2 = new Transform[(int)cell_count.x];
		for (int i = 0; i < cell_count.x; i++) {
			points_x [i] = new GameObject ().transform;
			points_x [i].position = new Vector3 (cell_size.x * i, 0, 0);
			points_x [i].parent = cell_parent_x;
			points_x [i].name = i + "";

			points_x2 [i] = new GameObject ().transform;
			points_x2 [i].position = new Vector3 (cell_size.x * i, 0, cell_size.y*cell_count.y);
			points_x2 [i].parent = cell_parent_x;
			points_x2 [i].name = i + "_z";
		}
		points_y = new Transform[(int)cell_count.y];
		points_y2 = new Transform[(int)cell_count.y];
		for (int i = 0; i < cell_count.y; i++) {
			points_y [i] = new GameObject ().transform;
			points_y [i].position = new Vector3 (0, 0, cell_size.y * i);
			points_y [i].parent = cell_parent_y;
			points_y [i].name = i + "";

			points_y2 [i] = new GameObject ().transform;
			points_y2 [i].position = new Vector3 (cell_size.x*cell_count.x, 0, cell_size.y * i);
			points_y2 [i].parent = cell_parent_y;
			points_y2 [i].name = i + "_z";
		}
	}
	[ContextMenu("Recreate_source")]
	public void Recreate_source()
	{
		// One slot per cell, cell_count.x * cell_count.y, replacing all baked data;
		// Generate_sources indexes this list by cell id.
		map_source = new List<Temp_map_sell_source> (new Temp_map_sell_source[(int)((cell_count.x) * (cell_count.y))]);	
	}

	/// <summary>
	/// Bakes every child of each map_cell_obj parent into the cell under its position: the
	/// placement is appended to the source with the same target_name, or a new source is added. The
	/// parent is then destroyed, leaving only baked data, and pool is rebuilt with one empty entry
	/// per map_cell_obj.
	/// </summary>
	[ContextMenu("Generate_sources")]
	public void Generate_sources()
	{
		for (int i = 0; i < map_cell_obj.Count; i++) {
			for (int i2 = 0; i2 < map_cell_obj[i].father_target_objects.transform.childCount; i2++) {
				int id_cell = calculated_id_cell (map_cell_obj [i].father_target_objects.transform.GetChild (i2));
				Debug.Log ("id_cell = "+id_cell);
				// An empty cell gets its first source directly at index 0.
				if (map_source [id_cell].source.Count == 0)
				{
					map_source [id_cell].source.Add(new Temp_map_source());
					map_source [id_cell].source[0].target_name = map_cell_obj[i].target_name;
					map_source [id_cell].source [0].target_transform.Add(new Temp_Transform());
					map_source [id_cell].source [0].target_transform[0].position = map_cell_obj[i].father_target_objects.transform.GetChild (i2).position;
					map_source [id_cell].source [0].target_transform[0].rotation = map_cell_obj[i].father_target_objects.transform.GetChild (i2).rotation;
					map_source [id_cell].source [0].target_transform[0].localScale = map_cell_obj[i].father_target_objects.transform.GetChild (i2).localScale;
				}
				else
				{
					int exit = 0;
					if (map_source [id_cell].source.Count > 0) {
						for(int i3 = 0; i3 < map_source [id_cell].source.Count;i3++)
						{
							if(map_source [id_cell].source[i3].target_name == map_cell_obj[i].target_name)
							{
								map_source [id_cell].source [i3].target_transform.Add(new Temp_Transform());
								int id_transform = map_source [id_cell].source [i3].target_transform.Count - 1;
								map_source [id_cell].source [i3].target_transform[id_transform].position = map_cell_obj[i].father_target_objects.transform.GetChild (i2).position;
								map_source [id_cell].source [i3].target_transform[id_transform].rotation = map_cell_obj[i].father_target_objects.transform.GetChild (i2).rotation;
								map_source [id_cell].source [i3].target_transform[id_transform].localScale = map_cell_obj[i].father_target_objects.transform.GetChild (i2).localScale;
								exit = 1;
							}
						}
					}
					if (exit == 0) {
						map_source [id_cell].source.Add (new Temp_map_source ());
						int id_source = map_source [id_cell].source.Count - 1;
						map_source [id_cell].source [id_source].target_name = map_cell_obj [i].target_name;
						map_source [id_cell].source [id_source].target_transform.Add (new Temp_Transform ());
						map_source [id_cell].source [id_source].target_transform [0].position = map_cell_obj [i].father_target_objects.transform.GetChild (i2).position;
						map_source [id_cell].source [id_source].target_transform [0].rotation = map_cell_obj [i].father_target_objects.transform.GetChild (i2).rotation;
						map_source [id_cell].source [id_source].target_transform [0].localScale = map_cell_obj [i].father_target_objects.transform.GetChild (i2).localScale;
					}
				}
			}
			DestroyImmediate (map_cell_obj [i].father_target_objects);
		}

		// Replaces any existing pool settings; each entry gets count_in_pool 1 and an empty object
		// list.
		pool = new List<main_pool> ();
		for (int i = 0; i < map_cell_obj.Count; i++) {
			pool.Add (new main_pool ());
			pool [pool.Count - 1].inspector_name = map_cell_obj [i].target_name;
			pool [pool.Count - 1].count_in_pool = 1;
			pool [pool.Count - 1].objects = new List<GameObject> ();
		}
	}
	/// <summary>
	/// Inverse of Generate_sources: for each baked source, finds the map_cell_obj with the same
	/// name, creates its parent if missing, and spawns every placement under it. Pool lists and
	/// baked data are cleared afterwards, so the spawned objects remain as plain scene children.
	/// </summary>
	[ContextMenu("ReGenerate_sources")]
	public void ReGenerate_sources()
	{
		for (int i = 0; i < map_source.Count; i++) {
			if (map_source [i].source.Count > 0) {
				for (int i2 = 0; i2 < map_source [i].source.Count; i2++) {
					if (map_source [i].source [i2].target_name != string.Empty) {
						int id_main_pool = -1;
						for (int i3 = 0; i3 < map_cell_obj.Count; i3++) {
							if (map_cell_obj [i3].target_name == map_source [i].source [i2].target_name) {
								if (map_cell_obj [i3].father_target_objects == null) {
									map_cell_obj [i3].father_target_objects = new GameObject ();
									map_cell_obj [i3].father_target_objects.transform.parent = transform;
									map_cell_obj [i3].father_target_objects.name = "Father_"+map_source [i].source [i2].target_name;
								}
								// Keeps the last map_cell_obj whose name matches.
								id_main_pool = i3;
							}
						}
						for (int i3 = 0; i3 < map_source [i].source [i2].target_transform.Count; i3++) {
							GameObject go = Instantiate_obj (map_source [i].source [i2].target_name);
							go.transform.parent = map_cell_obj [id_main_pool].father_target_objects.transform;
							go.transform.position = map_source [i].source [i2].target_transform [i3].position;
							go.transform.rotation = map_source [i].source [i2].target_transform [i3].rotation;
							go.transform.localScale = map_source [i].source [i2].target_transform [i3].localScale;
							go.name = map_source [i].source [i2].target_name;
						}
					}
				}
			}
		}

		for (int i = 0; i < pool.Count; i++) {
			pool [i].objects = new List<GameObject> ();
		}
		Recreate_source ();
	}
	/// <summary>
	/// Finds the pool entry by name. With count_in_pool 0 it returns element 0 without a free
	/// check. Otherwise it returns the first object at unused_position, moving it to Vector3.zero
	/// to claim it, or appends a fresh instance loaded from Resources under Prefabs/Map_generator.
	/// Logs an error and returns null when no pool entry matches.
	/// </summary>
	public GameObject Instantiate_obj(string name_prefab)
	{
		bool isFind = false;
		int id_main_pool = -1;
		int id_object = -1;

		for (int i = 0; i < pool.Count; i++) {				// Поис пула по имени
			if (pool [i].inspector_name == name_prefab) {
				id_main_pool = i;
				break;
			}
		}

		if (id_main_pool >= 0) {							// Если пул найден проверка на частоту
			if (pool [id_main_pool].count_in_pool == 0) {
				isFind = true;
				id_object = 0;
			} else {
				for (int i = 0; i < pool[id_main_pool].objects.Count;i++) {				// Поис свободного обьекта в стеке
					// A destroyed object compares equal to null under Unity's overloaded ==, so
					// its slot is refilled with a new instance at unused_position, which the next
					// check then accepts as free.
					if (pool[id_main_pool].objects[i] == null) 
					{
						pool [id_main_pool].objects [i] = Instantiate (Resources.Load ("Prefabs/Map_generator/"+name_prefab), unused_position, Quaternion.identity) as GameObject;
					}
					if (pool[id_main_pool].objects [i].transform.position == unused_position) 
					{
						// Moving off unused_position marks the object taken, so later calls skip
						// it.
						pool [id_main_pool].objects [i].transform.position = Vector3.zero;
						isFind = true;
						id_object = i;
						break;
					}
				}
            }

			if (!isFind) {								// Если свободного обьекта нет, то создать новый из entity
				// Application.isEditor is also true in play mode inside the editor; only then are
				// new instances parented to this object.
				if (Application.isEditor) 
				{
					pool [id_main_pool].objects.Add (Instantiate (Resources.Load ("Prefabs/Map_generator/"+name_prefab), unused_position, Quaternion.identity, this.transform) as GameObject);
				}
				else
				{
					pool [id_main_pool].objects.Add (Instantiate (Resources.Load ("Prefabs/Map_generator/"+name_prefab), unused_position, Quaternion.identity) as GameObject);
				}
					id_object = pool [id_main_pool].objects.Count - 1;
			}
		}

		if (id_main_pool == -1) {
			Debug.LogError ("Please enter pool for this object '" + name_prefab + "' in " + gameObject.name+"/Pool scr/pool");
			return null;
		}
		return pool [id_main_pool].objects [id_object];
	}
}
