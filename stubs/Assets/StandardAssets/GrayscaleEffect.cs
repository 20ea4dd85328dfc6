// Stand-in for Standard Assets' GrayscaleEffect (an image effect on the main camera; nothing is drawn), written from the game's callers.
// Wasted names it without a using, so it is in the global namespace; three files import UnityStandardAssets.ImageEffects and use nothing from it.
using UnityEngine;

/// <summary>
/// Empty, so the image stays in colour, unlike Standard Assets, which grays it.
/// </summary>
public class GrayscaleEffect : MonoBehaviour {
}

namespace UnityStandardAssets.ImageEffects {
}
