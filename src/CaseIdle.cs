/*
 * Each frame while the third child is visible, moves the fourth child to anchored y 147 when the
 * third shows legSprite and to y 137 otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class CaseIdle : MonoBehaviour
{
    public Sprite legSprite;

    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
        if (transform.GetChild(2).gameObject.activeSelf)
        {
            if (transform.GetChild(2).GetComponent<Image>().sprite == legSprite)
                transform.GetChild(3).GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 147f, 0);
            else
                transform.GetChild(3).GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 137f, 0);
        }
    }
}
