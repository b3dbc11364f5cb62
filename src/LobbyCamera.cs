/*
 * Shows a live camera preview on a UI image and, when the image is clicked, saves a frame as a
 * player's head picture and closes the viewer. Awake asks for webcam permission if needed and
 * prepares a texture on the first device. Start works out which player the viewer belongs to,
 * starts the preview and wires the capture and flip buttons. Update keeps the material pointing at
 * the feed and closes the viewer on Escape, which like a capture stops the camera and destroys the
 * texture and the parent viewer object.
 */
using UnityEngine;
using UnityEngine.UI;

public class LobbyCamera : MonoBehaviour
{
    public Material cameraMaterial;

    private WebCamTexture cameraTexture;
    private int currentCamera;
    private int currentHead;
    private string output;

    void Awake()
    {
        currentHead = 0;
        currentCamera = 0;
        InitializeCamera();
    }

    void Start()
    {
        // Extract the current head from the name of the parent object
        currentHead = int.Parse(transform.parent.name.Replace("CameraViewer ", "")) - 1;

        // A parent named "CameraViewer 3" maps to player index 2. Without a valid camera no
        // capture handler is added, but the flip button on the parent's second child is still
        // wired.
        if (ValidCamera())
        {
            StartCapture();

            transform.localRotation = Quaternion.identity * Quaternion.AngleAxis(cameraTexture.videoRotationAngle, Vector3.back);

            // Add a listener to the button
            transform.GetComponent<Button>().onClick.AddListener(() =>
            {
                // Capture image from camera

                if (cameraTexture.isPlaying)
                {
                    // Copies the current frame into a new texture of the feed's size and keeps the
                    // feed's rotation with it, so the head sprite can be turned the same way.
                    PlayerManager.players[currentHead].image = new Texture2D(cameraTexture.width, cameraTexture.height);
                    PlayerManager.players[currentHead].image.SetPixels(cameraTexture.GetPixels());
                    PlayerManager.players[currentHead].imageRotationAngle = Quaternion.identity * Quaternion.AngleAxis(cameraTexture.videoRotationAngle, Vector3.back);
                    ChangePlayerHeadSprite();
                    StopCapture();
                }
                // This runs whether or not a frame was taken, so a click always closes the viewer.
                Destroy(cameraTexture);
                Destroy(transform.parent.gameObject);
            });
        }

        transform.parent.GetChild(1).GetComponent<Button>().onClick.AddListener(FlipCamera);

    }

    void Update()
    {
        if (cameraTexture != null && cameraTexture.isPlaying && cameraTexture.didUpdateThisFrame)
        {
            // Update output with latest camera feed
            transform.GetComponent<Image>().material.mainTexture = cameraTexture;
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            StopCapture();
            Destroy(cameraTexture);
            Destroy(transform.parent.gameObject);
        }
    }

    public static bool IsAuthorizationSet()
    {
        return Application.HasUserAuthorization(UserAuthorization.WebCam);
    }

    public static void RequestAuthorization()
    {
        Application.RequestUserAuthorization(UserAuthorization.WebCam);
    }

    void InitializeCamera()
    {
        if (!IsAuthorizationSet())
        {
            RequestAuthorization();
        }

        if (WebCamTexture.devices.Length > 0)
        {
            cameraTexture = new WebCamTexture(WebCamTexture.devices[0].name);
        }
    }

    bool ValidCamera()
    {
        // Checks stop at the first failure, whose reason is appended to output.
        if (!IsAuthorizationSet())
        {
            output += "Authorization: Not allowed, ";
        }
        else if (WebCamTexture.devices.Length <= 0)
        {
            output += "No devices found, ";
        }
        else if (transform.GetComponent<Image>() == null)
        {
            output += "Image component not found, ";
        }
        else if (cameraTexture == null)
        {
            output += "Camera texture not set, ";
        }
        else
        {
            return true;
        }

        return false;
    }

    void StartCapture()
    {
        if (cameraTexture != null)
        {
            cameraTexture.Play();
            transform.GetComponent<Image>().material.mainTexture = cameraTexture;
        }
    }

    void ChangePlayerHeadSprite()
    {
        // Looks up the head image at Canvas/BG/"Player N"/first child/second child, with N one
        // more than the index.
        Transform head = GameObject.Find("Canvas").transform.Find("BG").Find("Player " + (currentHead + 1)).GetChild(0).GetChild(1);

        if (head != null)
        {
            // Apply uploads the pixels set by SetPixels before the texture becomes a sprite
            // pivoted at its centre at 32 pixels per unit.
            PlayerManager.players[currentHead].image.Apply();
            Sprite newSprite = Sprite.Create(PlayerManager.players[currentHead].image, new Rect(0f, 0f, PlayerManager.players[currentHead].image.width, PlayerManager.players[currentHead].image.height), new Vector2(0.5f, 0.5f), 32);

            head.GetComponent<Image>().sprite = newSprite;
            head.localRotation = PlayerManager.players[currentHead].imageRotationAngle;
        }
    }

    void FlipCamera()
    {
        // Toggles only between devices 0 and 1. Capture is stopped while the device name is
        // swapped, then restarted, and the preview is re-rotated for the new feed.
        if (cameraTexture != null && WebCamTexture.devices.Length > 1)
        {
            currentCamera = (currentCamera == 0) ? 1 : 0;
            StopCapture();
            cameraTexture.deviceName = WebCamTexture.devices[currentCamera].name;
            StartCapture();
            transform.localRotation = Quaternion.identity * Quaternion.AngleAxis(cameraTexture.videoRotationAngle, Vector3.back);
        }
    }

    void StopCapture()
    {
        if (cameraTexture != null)
        {
            cameraTexture.Stop();
        }
    }
}
