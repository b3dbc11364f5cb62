using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The dare card. It lies face down until tapped, then turns over a few frames; its first child is
/// the face, holding the Points Text (child 0) and the description Text (child 1).
/// </summary>
public class InstantiateCard : MonoBehaviour
{
    private string description = "";
    private bool turning;
    private bool turned;
    private float angle;
    private float turnSpeed = 15; // degrees per frame

    void Start()
    {
        // A tap turns the card; one that is turned or turning ignores it.
        transform.GetComponent<Button>().onClick.AddListener(() =>
        {
            if (!turning && !turned)
            {
                TurnDareCard(true);
            }
        });
    }

    void Update()
    {
        if (turning)
        {
            angle += turnSpeed;
            // Edge-on at 90 degrees, where the face takes the back's place, then flat again.
            transform.localRotation = Quaternion.AngleAxis(angle <= 90 ? angle : 180 - angle, Vector3.up);

            if (angle >= 90 && !transform.GetChild(0).gameObject.activeSelf)
            {
                transform.GetChild(0).GetChild(1).GetComponent<Text>().text = description;
                transform.GetChild(0).gameObject.SetActive(true);
            }

            if (angle >= 180)
            {
                turning = false;
                turned = true;
                FindObjectOfType<GamePlay>().SetShowedCard(true);
            }
        }
    }

    public void SetDescBeforeView(string desc)
    {
        description = desc;
    }

    public void TurnDareCard(bool startTimer)
    {
        turning = true;
        FindObjectOfType<GamePlay>().SetShowingCard(true, startTimer);
    }

    public bool HasTurned()
    {
        return turned;
    }

    public void ResetDareRotation()
    {
        angle = 0;
        turning = false;
        turned = false;
        transform.localRotation = Quaternion.identity;
        transform.GetChild(0).gameObject.SetActive(false);
    }
}
