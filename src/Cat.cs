using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Bonus creature that walks a fixed path while flipping between two sprites; tapping it opens
/// the cat event popup.
/// </summary>
public class Cat : MonoBehaviour
{
    public float moveTime;
    public Transform[] catPath;
    public Vector3[] pathTransform;
    public Sprite[] text_sprite;
    public Tween tempTween;
    public bool isChange;

    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
        // Flips the sprite once it passes x -700 so it faces the return direction; isChange keeps
        // this to one flip per run.
        if (transform.GetChild(0).transform.localPosition.x < -700 && !isChange)
        {
            transform.GetChild(0).transform.localScale = new Vector3(-0.3f, 0.3f, 0.3f);
            isChange = true;
        }
    }

    private void OnEnable()
    {
        Cat_Move();
    }

    private void OnDisable()
    {
        // Stops the walk's DOPath tween, so a new walk does not overlap it.
        tempTween.Kill();
    }

    public void Cat_Click()
    {
        PopupManager.instance.OpenPopup((int) _UIData._Popup.EventCat);
    }

    private void Cat_Move()
    {
        isChange = false;

        transform.GetChild(0).transform.localScale = new Vector3(0.3f, 0.3f, 1);
        // pathTransform must be at least as long as catPath or this throws.
        for (var i = 0; i < catPath.Length; i++) pathTransform[i] = catPath[i].position;
        StartCoroutine("ChangeSprite");

        transform.GetChild(0).transform.localScale = new Vector3(0.3f, 0.3f, 1);
        // 20-second linear walk through the world positions of the path points.
        tempTween = transform.GetChild(0).transform
            .DOPath(pathTransform, 20, PathType.Linear, PathMode.Full3D, 10);
    }

    private IEnumerator ChangeSprite() //로보캣 스프라이트 변경 애니메이션
    {
        // Loop ends when the object is deactivated, since coroutines stop with it.
        while (gameObject.activeSelf)
        {
            transform.GetChild(0).GetComponent<Image>().sprite = text_sprite[0];
            yield return new WaitForSecondsRealtime(0.1f);
            transform.GetChild(0).GetComponent<Image>().sprite = text_sprite[1];
            yield return new WaitForSecondsRealtime(0.1f);
        }
    }
}
