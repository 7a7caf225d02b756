/*
 * Shows the swipe hint of the first tutorial. Two LineRenderers and a hand sprite trace a path
 * between three letter positions taken from the pan's CenterPoint children. TutorialProgress
 * selects which path is traced: 0 for step one, 1 for step two. CheckStep builds the path,
 * PlayAnime grows the two lines in turn, pauses and replays, and FixedUpdate drives it frame by
 * frame. The animation is reset and hidden while TextPreview shows text.
 */
using UnityEngine;
using UnityEngine.UI;
using ElbeLor.Pelnoro.Conf;
using ElbeLor.Pelnoro.Core;
using ElbeLor.Pelnoro.Core.UI;

public class Tutorial1 : MonoBehaviour {
    private static Tutorial1 instance;
    public static Tutorial1 Instance
    {
        get
        {
            return instance;
        }
    }
    /// <summary>
    /// Awake uses only the first two LineRenderers found among the children, so the object needs at
    /// least two.
    /// </summary>
    LineRenderer[] lineRenderers;
    LineRenderer lineRenderer1;
    LineRenderer lineRenderer2;
    GameObject pan;
    float interval;

    public GameObject info1;
    public GameObject info2;
    public GameObject hand;
    public GameObject mask1;
    public GameObject mask2;
    bool play;
    bool playing;
    float t1;
    float t2;
    /// <summary>
    /// Holds the three path points with z set to 0. The first line runs from points[0] to points[1]
    /// and the second from points[1] to points[2].
    /// </summary>
    Vector3[] points;

    private void Awake()
    {
        instance = this;
        play = true;
        lineRenderers = gameObject.GetComponentsInChildren<LineRenderer>();
        lineRenderer1 = lineRenderers[0];
        lineRenderer2 = lineRenderers[1];
        // UpdateCamera needs a Canvas component on this same object.
        UpdateCamera();
    }

    public void UpdateCamera()
    {
        gameObject.GetComponent<Canvas>().worldCamera = Camera.main;
        gameObject.GetComponent<Canvas>().sortingLayerName = "UI";
        gameObject.GetComponent<Canvas>().sortingOrder = UIConfig.DialogSortingOrder;
    }

    private void Start()
    {

        GameObject region = WordRegion.Instance.gameObject;
        // The pan's CenterPoint children supply the letter positions that CheckStep turns into
        // points; pan must be set before CheckStep runs.
        pan = GameLogic.instance.transform.Find("Pan").Find("CenterPoint").gameObject;
        // Shrinks the word region to 80% and raises it 30 local units.
        region.transform.localScale = new Vector3(0.8f, 0.8f, 1);
        Vector3 pos = region.transform.localPosition;
        region.transform.localPosition = new Vector3(pos.x, pos.y + 30, pos.z);

        CheckStep();
        hand.SetActive(false);

        playing = true;
        // Progress above 0 means step one was already done, so the tutorial resumes at step two.
        if (UserData.Instance.GetService().TutorialProgress > 0)
        {
            ShowStepTwo();
        }
    }

    private void OnEnable()
    {
        GameSceneUIManager.Instance.ToggleAllBtnClickEvents(false);
    }

    void CheckStep()
    {
        if (UserData.Instance.GetService().TutorialProgress == 0)
        {
            // In step one the points follow the child order. More than three children would index
            // past the array.
            points = new Vector3[3];
            for (int i = 0; i < pan.transform.childCount; i++)
            {
                points[i] = pan.transform.GetChild(i).position;
                points[i].z = 0;
            }

            for (int i = 0; i < lineRenderers.Length; i++)
            {
                // Every vertex of line i is placed on points[i], collapsing each line onto its
                // start so that PlayAnime can grow it from there.
                for (int j = 0; j < lineRenderers[i].positionCount; j++)
                {
                    lineRenderers[i].SetPosition(j, points[i]);
                }
            }
        }
        else
        {
            // Step two traces children 1, 2, then 0, which gives a different path than step one.
            points = new Vector3[3];
            points[0] = pan.transform.GetChild(1).position;
            points[1] = pan.transform.GetChild(2).position;
            points[2] = pan.transform.GetChild(0).position;
            for (int i = 0; i < points.Length; i++)
            {
                points[i].z = 0;
            }

            for (int i = 0; i < lineRenderers.Length; i++)
            {
                for (int j = 0; j < lineRenderers[i].positionCount; j++)
                {
                    lineRenderers[i].SetPosition(j, points[i]);
                }
            }
        }
    }

    public void ShowStepTwo()
    {
        info1.SetActive(false);
        info2.SetActive(true);

        mask1.SetActive(false);
        mask2.SetActive(true);

        // Progress is set to 1 before CheckStep, so CheckStep builds the step-two path.
        UserData.Instance.GetService().TutorialProgress = 1;
        CheckStep();
        t1 = 0;
        t2 = 0;
        for (int i = 0; i < lineRenderers.Length; i++)
        {
            for (int j = 0; j < lineRenderers[i].positionCount; j++)
            {
                lineRenderers[i].SetPosition(j, points[i]);
            }
        }

        play = true;
        interval = 0;
    }

    void PlayAnime()
    {
        // The first line grows while its end is more than 0.01 from points[1]. t1 rises 1.5 per
        // second of fixed time, so Lerp reaches the target in about 0.67 s, and Lerp clamps t at 1
        // so the end cannot overshoot.
        if (Vector3.Distance(lineRenderer1.GetPosition(1), points[1]) > 0.01f && play)
        {
            lineRenderer1.SetPosition(1, Vector3.Lerp(points[0], points[1], t1));
            t1 += 1.5f * Time.fixedDeltaTime;
            hand.SetActive(true);
            hand.transform.position = new Vector3(lineRenderer1.GetPosition(1).x, lineRenderer1.GetPosition(1).y, 0);
        }
        else if (Vector3.Distance(lineRenderer1.GetPosition(1), points[1]) <= 0.01f&& Vector3.Distance(lineRenderer2.GetPosition(1), points[2]) > 0.01f && play)
        {
            lineRenderer2.SetPosition(1, Vector3.Lerp(points[1], points[2], t2));
            t2 += 1.2f * Time.fixedDeltaTime;
            hand.SetActive(true);
            hand.transform.position = new Vector3(lineRenderer2.GetPosition(1).x, lineRenderer2.GetPosition(1).y, 0);
        }

        // Once the second line arrives, play turns false so neither branch above runs. Both lines
        // and the hand hide, and interval starts counting the pause.
        if (Vector3.Distance(lineRenderer2.GetPosition(1), points[2]) <= 0.01f)
        {
            t1 = 0;
            t2 = 0;
            play = false;
            lineRenderer1.gameObject.SetActive(false);
            lineRenderer2.gameObject.SetActive(false);
            hand.SetActive(false);
            interval += Time.fixedDeltaTime;
        }

        // After 0.8 s of pause, both line ends snap back to their starts and the sequence replays.
        if (interval >= 0.8f)
        {
            Debug.Log("Play next Anime");
            lineRenderer1.SetPosition(1, points[0]);
            lineRenderer2.SetPosition(1, points[1]);
            lineRenderer1.gameObject.SetActive(true);
            lineRenderer2.gameObject.SetActive(true);
            play = true;
            interval = 0;
        }
    }

    void FixedUpdate()
    {
        // Any text in the preview means the player is swiping, so the hint animation resets and
        // hides, and starts again from its beginning once the swipe ends.
        if (TextPreview.instance.text != string.Empty)
        {
            t1 = 0;
            t2 = 0;
            play = true;
            interval = 0;
            lineRenderer1.SetPosition(1, points[0]);
            lineRenderer2.SetPosition(1, points[1]);
            lineRenderer1.gameObject.SetActive(false);
            lineRenderer2.gameObject.SetActive(false);
            hand.SetActive(false);
        }
        else
        {
            lineRenderer1.gameObject.SetActive(true);
            lineRenderer2.gameObject.SetActive(true);
            if (pan != null)
            {
                PlayAnime();
            }
        }
    }

}
