// Stand-in for the sprite package's SpriteManager: the renderer on its object draws its sprites.
using UnityEngine;

public class SpriteManager : MonoBehaviour
{
}
