// Stand-in for the vehicle kit's MoveMap (dragging the phone's big map; the game only switches it on and off), written from the game's callers.
using UnityEngine;

public class MoveMap : MonoBehaviour {
}
