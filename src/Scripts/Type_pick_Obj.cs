/// <summary>
/// Kinds of pickable object; house loot and the car trunk's stock use Steal.
/// </summary>
public enum Type_pick_Obj {Cement, Sand, Stone, Water, Concrete, Canister, Wood, Garbage, Generator, ConcreteMixer, ConstructionBox, WorkForm, Pizza, Steal, Cement_Sand_Stone_Canister_Wood}
