/*
 * Only publishes itself through the static instance in Awake and has no other state or behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpriteManager : MonoBehaviour
{
    public static SpriteManager instance = null;

    private void Awake()
    {
        instance = this;
    }
}
