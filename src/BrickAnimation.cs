/*
 * Slides a UI brick leftward into a slot of a three-column grid once Play is called, and plays its
 * sound at a fifth of the shared effects volume. Play supplies the canvas and the brick number.
 * Each frame, Update then snaps the brick to its row height and moves it left by animSpeed until
 * it passes the target x.
 */
using UnityEngine;

public class BrickAnimation : MonoBehaviour
{
    private bool startAnimation;
    private GameObject canvas;

    private int brickNumber = -1;

    private float animSpeed;

    // Use this for initialization
    void Start()
    {

        startAnimation = false;
        animSpeed = 50;

        // A SoundManager instance must exist by now. With an effects volume of 0.5, the brick
        // sound plays at 0.1.
        transform.GetComponent<AudioSource>().volume = SoundManager.GetInstance().GetSfxVolume();
        transform.GetComponent<AudioSource>().volume *= 0.2f;
    }

    // Update is called once per frame
    void Update()
    {
        if (startAnimation && canvas)
        {
            // Bricks fill rows of three: the remainder gives the column, and brickNumber minus it
            // gives the row offset. Brick 4 lands in column 1 and drops 3 × 0.6 brick heights
            // below the first row.
            int verticalAlign = brickNumber % 3;
            int horizontalAlign = verticalAlign;
            float widthRatio = (Screen.width / canvas.GetComponent<RectTransform>().sizeDelta.x);
            float brickTop = Screen.height - transform.GetComponent<RectTransform>().sizeDelta.y * 1.5f;
            float destX = -widthRatio + transform.GetComponent<RectTransform>().sizeDelta.x * 0.5f * widthRatio + transform.GetComponent<RectTransform>().sizeDelta.x * horizontalAlign * widthRatio;
            float destY = brickTop - transform.GetComponent<RectTransform>().sizeDelta.y - 10f;

            if (verticalAlign == 0)
            {
                destY = destY - brickNumber * transform.GetComponent<RectTransform>().sizeDelta.y * .6f;
            }
            else if (verticalAlign == 1)
            {
                destY = destY - ((brickNumber - 1) * transform.GetComponent<RectTransform>().sizeDelta.y * .6f);
            }
            else
            {
                destY = destY - ((brickNumber - 2) * transform.GetComponent<RectTransform>().sizeDelta.y * .6f);

            }

            transform.position = new Vector2(transform.position.x, destY);

            if (transform.position.x >= destX)
            {
                transform.position = new Vector3(transform.position.x - animSpeed, transform.position.y, transform.position.z);
            }
            else
                startAnimation = false;
        }
    }

    public void Play(GameObject canvas, int brickNumber)
    {
        this.canvas = canvas;
        startAnimation = true;
        this.brickNumber = brickNumber;
        transform.GetComponent<AudioSource>().Play();
    }
}
