using UnityEngine;

/// <summary>
/// Exposes scene objects through a static instance set in Awake.
/// </summary>
public class GameObjectManager : MonoBehaviour
{
    public static GameObjectManager instance;
    public GameObject bitGolem;
    public GameObject Explosion;
    private void Awake()
    {
        // The last instance to wake overwrites the reference.
        instance = this;
    }
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
