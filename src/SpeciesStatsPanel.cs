/*
 * Plots per-generation score statistics as line charts on a board and lets the user hover to read
 * values or pick a species to overlay. Show is the entry point. It fills the species list, scans
 * the saved generation scores to fix the score and generation ranges, derives xInc, yInc and
 * xOffset, and draws the global lines. Picking a species in the list calls DrawSpeciesLines, which
 * fades the global lines and draws that species' history on the same scale. While the pointer
 * handlers hold isOver true, Update reuses those scale fields to place a cursor line and value
 * labels under the pointer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Linq;

public class SpeciesStatsPanel : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    public TrainBasicGameMode gameMode;
    public SpeciesObject selectedSpeciesObject;
    /// <summary>
    /// Only compared in Show. RELATIVE_TIME starts maxGeneration at 1 instead of at the saved
    /// current generation.
    /// </summary>
    protected string timelineRenderMode = SpeciesStatsPanelTimelineRenderMode.REAL_TIME;
    protected ObjectPoolCollection lineObjectPool = new ObjectPoolCollection();
    protected ObjectPoolCollection textObjectPool = new ObjectPoolCollection();
    /// <summary>
    /// Score range of the chart. minScore maps to y = 0, and both values start from 0 in Show and
    /// only widen, so score 0 stays inside the range.
    /// </summary>
    protected float minScore = 0f;
    protected float maxScore = 0f;
    
    /// <summary>
    /// Board-local pixels per generation and per score unit. Show sets them, and Update and
    /// DrawSpeciesLines reuse them to map data to points.
    /// </summary>
    protected float xInc;
    protected float yInc;
    /// <summary>
    /// Left margin of the plot, a quarter of the board width. It is still 0 before Show has run,
    /// and Update ignores the pointer while it is 0.
    /// </summary>
    protected int xOffset;
    protected int maxGeneration;

    public GameObject linePrefab;
    public GameObject statDisplayBoard;
    public GameObject speciesObjectListSelect;
    /// <summary>
    /// Assigned in Init. Once it is set, later Init calls return early.
    /// </summary>
    protected SpeciesListSelectScrollView speciesListSelectScrollView;
    protected RectTransform rectTransform;
    public Button closeButton;
    public LineRenderer timeLineCurser;
    public LineRenderer preCull_maxLine;
    public LineRenderer minLine;
    public LineRenderer preCull_minLine;
    public LineRenderer maxLine;
    public LineRenderer meanLine;
    public LineRenderer medianLine;
    public LineRenderer sMinLine;
    public LineRenderer sMaxLine;
    public LineRenderer sMeanLine;
    public LineRenderer sMedianLine;
    public GameObject statsTextPrefab;
    public Text genText;
    public Text maxText;
    public Text minText;
    public Text medianText;
    public Text meanText;

    public class SpeciesStatsPanelTimelineRenderMode
    {
        public const string REAL_TIME = "REAL_TIME";
        public const string RELATIVE_TIME = "RELATIVE_TIME";
    }

    /// <summary>
    /// Every line object drawn since the last Show, appended on each DrawLine call, so a reused
    /// renderer can appear more than once. OnZoomChange resizes the entries and Show hides them.
    /// </summary>
    protected List<GameObject> lines = new List<GameObject>();

    /// <summary>
    /// Runs from both Start and Show because menu handlers call Show right after SetActive(true),
    /// before this panel's Start has run. The early return keeps the list and zoom listeners from
    /// being added twice.
    /// </summary>
    private void Init()
    {
        if (this.speciesListSelectScrollView != null)
        {
            return;
        }
        this.speciesListSelectScrollView = this.speciesObjectListSelect.GetComponent<SpeciesListSelectScrollView>();
        this.speciesListSelectScrollView.onSelectSpeciesObject.AddListener(SpeciesObjectSelectEvent);
        GameManager.instance.cameraManager.OnZoomChange(OnZoomChange);
    }

    void Start()
    {
        closeButton.onClick.AddListener(CloseButtonClickEvent);
        Init();
    }

    void CloseButtonClickEvent()
    {
        this.gameObject.SetActive(false);
    }

    void SpeciesObjectSelectEvent(SpeciesObject speciesObject)
    {
        this.selectedSpeciesObject = speciesObject;
        this.DrawSpeciesLines(this.selectedSpeciesObject);
    }

    // Update is called once per frame
    void Update()
    {
        // Hover readout only runs while the pointer is over the panel.
        if (!isOver)
        {
            return;
        }

        Vector2 mousePosition;

        // Converts the screen mouse position into the board's local space so it can be compared
        // with the plotted points.
        if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, Input.mousePosition, Camera.main, out mousePosition))
        {
            return;
        }

        // A pointer left of the plot margin has no generation to show.
        if (this.xOffset.Equals(0) || mousePosition.x < this.xOffset)
        {
            return;
        }


        // This is the inverse of the x mapping in Show. For example, with xOffset 100 and xInc 5,
        // a mouse x of 162 gives round(62 / 5) = 12.
        int generationOfPoint = (int)Mathf.Round((mousePosition.x - this.xOffset) / this.xInc);


        Vector2 pointA = new Vector2(mousePosition.x, 0f);
        Vector2 pointB = new Vector2(mousePosition.x, rectTransform.rect.height);

        // The cursor renderer is handed back into DrawLine, so the same vertical line is moved
        // each frame instead of a new one being taken.
        timeLineCurser = DrawLine(new List<Vector3> { pointA, pointB }, new Color(0f, 0f, 0f, 0.5f), timeLineCurser);

        GenerationScoreResultData foundGenerationScore = null;

        // Values come from the global history, or from the selected species' history once one is
        // picked. If several entries share the generation, the last one found wins.
        List<GenerationScoreResultData> generationScores = this.gameMode.trainBasicGameModeSaveStateData.generationScores;
        if (this.selectedSpeciesObject != null)
        {
            generationScores = this.selectedSpeciesObject.historicalScoreInfo;
        }

        foreach (GenerationScoreResultData item in generationScores)
        {
            if (item.generation == generationOfPoint)
            {
                foundGenerationScore = item;
            }
        }

        // With no entry for this generation, the labels keep their previous text and position.
        if (foundGenerationScore == null)
        {
            return;
        }

        string gText = "Gen: " + foundGenerationScore.generation;
        Vector2 gPosition = new Vector2(mousePosition.x, rectTransform.rect.height);
        // Each label is created once through DrawText, then only moved and rewritten. The
        // generation label sits at the top edge of the board.
        if (this.genText == null)
        {
            this.genText = this.DrawText(gText, gPosition, new Color(0f, 0f, 0f));
        }
        else
        {
            this.genText.transform.localPosition = gPosition;
            this.genText.text = gText;
        }


        string maxGenerationScoreText = "Max: " + foundGenerationScore.max;
        // Uses the same y mapping as the lines, so the label sits at the plotted point. For
        // example, yInc 2, minScore -10 and max 40 give y = 2 * 50 = 100.
        Vector2 maxGenerationScorePosition = new Vector2(mousePosition.x, yInc * (foundGenerationScore.max - minScore));
        if (this.maxText == null)
        {
            this.maxText = this.DrawText(maxGenerationScoreText, maxGenerationScorePosition, new Color(1f, 0f, 0f));
        }
        else
        {
            this.maxText.transform.localPosition = maxGenerationScorePosition;
            this.maxText.text = maxGenerationScoreText;
        }


        string minGenerationScoreText = "Min: " + foundGenerationScore.min;
        Vector2 minGenerationScorePosition = new Vector2(mousePosition.x, yInc * (foundGenerationScore.min - minScore));
        if (this.minText == null)
        {
            this.minText = this.DrawText(minGenerationScoreText, minGenerationScorePosition, new Color(0f, 0f, 1f));
        }
        else
        {
            this.minText.transform.localPosition = minGenerationScorePosition;
            this.minText.text = minGenerationScoreText;
        }


        string medianGenerationScoreText = "Medain: " + foundGenerationScore.median;
        Vector2 medianGenerationScorePosition = new Vector2(mousePosition.x, yInc * (foundGenerationScore.median - minScore));
        if (this.medianText == null)
        {
            this.medianText = this.DrawText(medianGenerationScoreText, medianGenerationScorePosition, new Color(0f, 1f, 0f));
        }
        else
        {
            this.medianText.transform.localPosition = medianGenerationScorePosition;
            this.medianText.text = medianGenerationScoreText;
        }


        string meanGenerationScoreText = "Mean: " + foundGenerationScore.mean;
        Vector2 meanGenerationScorePosition = new Vector2(mousePosition.x, yInc * (foundGenerationScore.mean - minScore));
        if (this.meanText == null)
        {
            this.meanText = this.DrawText(meanGenerationScoreText, meanGenerationScorePosition, Color.yellow);
        }
        else
        {
            this.meanText.transform.localPosition = meanGenerationScorePosition;
            this.meanText.text = meanGenerationScoreText;
        }
    }

    /// <summary>
    /// Takes an inactive label from the text pool if there is one. Otherwise it instantiates the
    /// prefab under the board and registers the new label in the pool. Either way it sets the
    /// message and returns the Text.
    /// </summary>
    public Text DrawText(string message, Vector3 vector, Color color)
    {
        GameObject gObj = this.textObjectPool.GetInActive();
        Text textObj = null;
        if (gObj == null)
        {
            gObj = Instantiate(this.statsTextPrefab, vector, Quaternion.identity);
            gObj.transform.SetParent(this.statDisplayBoard.transform, false);
            textObj = gObj.GetComponent<Text>();
            this.textObjectPool.objects.Add(gObj);
        }
        else
        {
            gObj.SetActive(true);
            textObj = gObj.GetComponent<Text>();
            gObj.transform.position = vector;
        }
        textObj.text = message;

        return textObj;
    }

    /// <summary>
    /// Registered with the camera manager in Init. It resets every tracked line to the current base
    /// width, so line thickness follows the zoom.
    /// </summary>
    void OnZoomChange()
    {
        foreach (GameObject lineGameObject in this.lines)
        {
            LineRenderer line = lineGameObject.GetComponent<LineRenderer>();
            line.startWidth = GameManager.instance.cameraManager.UILineBaseWidth();
            line.endWidth = line.startWidth;
        }
    }

    /// <summary>
    /// Rebuilds the whole chart. The first time gameMode is found null, it is taken from the game
    /// manager and Show is subscribed to generation changes, so the chart redraws as generations
    /// advance.
    /// </summary>
    public void Show()
    {
        this.Init();
        // Clearing the selection makes the hover readout use the global history again.
        this.selectedSpeciesObject = null;

        if (this.gameMode == null)
        {
            this.gameMode = (TrainBasicGameMode)GameManager.instance.gameMode;
            this.gameMode.onGenerationChange.AddListener(Show);
        }

        // Hides everything drawn since the last Show and forgets it. The named renderer fields
        // still hold their objects, and DrawLine reactivates each one when it is given that
        // renderer again.
        foreach (GameObject obj in this.lines)
        {
            if(obj != null)
            {
                obj.SetActive(false);
            }
        }
        this.lines.Clear();
        
        this.rectTransform = (RectTransform)this.statDisplayBoard.transform;

        ICollection<SpeciesObject> speciesObjects = this.gameMode.speciesManager.species.Values;
        List<SpeciesObject> items = speciesObjects.ToList();

        // Sorted by LastSortableScore, highest first, so the best species head the list.
        items.Sort((x, y) => y.LastSortableScore().CompareTo(x.LastSortableScore()));
        this.speciesListSelectScrollView.Setup(items);

        this.maxGeneration = this.gameMode.trainBasicGameModeSaveStateData.generation;
        if(this.timelineRenderMode == SpeciesStatsPanelTimelineRenderMode.RELATIVE_TIME)
        {
            this.maxGeneration = 1;
        }


        this.maxScore = 0f;
        this.minScore = 0f;



        // This first pass fixes the axes from the pre-cull extremes and the highest generation.
        // For example, pre-cull maxima 40 and 55 with minima -10 and 5 give maxScore 55, minScore
        // -10 and a range of 65.
        foreach (GenerationScoreResultData generationScore in this.gameMode.trainBasicGameModeSaveStateData.generationScores)
        {
            if (generationScore.preCull_max > this.maxScore)
            {
                this.maxScore = generationScore.preCull_max;
            }

            if(generationScore.preCull_min < this.minScore)
            {
                this.minScore = generationScore.preCull_min;
            }

            if(generationScore.generation > this.maxGeneration)
            {
                this.maxGeneration = generationScore.generation;
            }
        }

        float scoreRange = this.maxScore - this.minScore;
        if(scoreRange.Equals(0f))
        {
            scoreRange = 1f; // prevent Div By 0
        }
        if(this.maxGeneration.Equals(0))
        {
            this.maxGeneration = 1; // prevent Div By 0
        }

        // The plot takes the right three quarters of the board. For example, width 800 with
        // maxGeneration 20 gives xInc 30 and xOffset 200, so generation 20 lands at x = 800.
        // Height 400 over a range of 65 gives a yInc of about 6.15.
        this.xInc = (this.rectTransform.rect.width * 0.75f) / this.maxGeneration;
        this.yInc = this.rectTransform.rect.height / scoreRange;

        this.xOffset = (int)Mathf.Round((this.rectTransform.rect.width * 0.25f));

        // Has to come after the scales are set because it uses xInc, yInc and minScore. It keeps
        // no renderer field, so each Show draws it anew from the pool.
        this.DrawZeroLine();

        List<Vector3> maxs = new List<Vector3>();
        List<Vector3> mins = new List<Vector3>();

        List<Vector3> maxPreCulls = new List<Vector3>();
        List<Vector3> minPreCulls = new List<Vector3>();

        List<Vector3> means = new List<Vector3>();
        List<Vector3> medians = new List<Vector3>();
        foreach (GenerationScoreResultData generationScore in this.gameMode.trainBasicGameModeSaveStateData.generationScores)
        {
            int generation = generationScore.generation;
            if (generationScore.max > this.maxScore)
            {
                this.maxScore = generationScore.max;
            }
            // Every series maps a generation to x = xInc * generation + xOffset and a score to y =
            // yInc * (score - minScore).
            maxPreCulls.Add(new Vector2((this.xInc * generation) + xOffset, this.yInc * (generationScore.preCull_max - this.minScore)));
            minPreCulls.Add(new Vector2((this.xInc * generation) + xOffset, this.yInc * (generationScore.preCull_min - this.minScore)));

            maxs.Add(new Vector2((this.xInc * generation) + this.xOffset, this.yInc * (generationScore.max - this.minScore)));
            mins.Add(new Vector2((this.xInc * generation) + xOffset, this.yInc * (generationScore.min - this.minScore)));
            if (generationScore.min < this.minScore)
            {
                this.minScore = generationScore.min;
            }
            medians.Add(new Vector2((this.xInc * generation) + xOffset, this.yInc * (generationScore.median - this.minScore)));
            means.Add(new Vector2((this.xInc * generation) + xOffset, this.yInc * (generationScore.mean - this.minScore)));
        }


        // Passing the stored renderer reuses the same object across Show calls instead of taking
        // another one from the pool.
        this.maxLine = DrawLine(maxs, Color.red, maxLine);
        this.minLine = DrawLine(mins, Color.blue, minLine);

        // The pre-cull lines reuse the max and min colours at alpha 0.25, so they are drawn
        // fainter than the post-cull lines.
        Color tmpColor = Color.red;
        tmpColor.a = 0.25f;
        this.preCull_maxLine = DrawLine(maxPreCulls, tmpColor, preCull_maxLine);
        tmpColor = Color.blue;
        tmpColor.a = 0.25f;
        this.preCull_minLine = DrawLine(minPreCulls, tmpColor, preCull_minLine);
        this.medianLine = DrawLine(medians, Color.green, medianLine);
        this.meanLine = DrawLine(means, Color.yellow, meanLine);
    }

    /// <summary>
    /// Overlays one species' history using the xInc, yInc and xOffset fixed by the last Show. The
    /// four s-lines are passed back into DrawLine, so picking another species redraws them in
    /// place.
    /// </summary>
    void DrawSpeciesLines(SpeciesObject speciesObject)
    {
        // Fades the four global post-cull lines to alpha 0.4. The next Show restores full alpha
        // because DrawLine sets the colour again.
        MuteGlobalLines();

        List<Vector3> sMaxs = new List<Vector3>();
        List<Vector3> sMins = new List<Vector3>();
        List<Vector3> sMeans = new List<Vector3>();
        List<Vector3> sMedians = new List<Vector3>();
        foreach (GenerationScoreResultData generationScore in speciesObject.historicalScoreInfo)
        {
            int generation = generationScore.generation;
            if (generationScore.max > this.maxScore)
            {
                this.maxScore = generationScore.max;
            }
            sMaxs.Add(new Vector2((this.xInc * generation) + this.xOffset, this.yInc * (generationScore.max - this.minScore)));
            sMins.Add(new Vector2((this.xInc * generation) + xOffset, this.yInc * (generationScore.min - this.minScore)));
            if (generationScore.min < this.minScore)
            {
                this.minScore = generationScore.min;
            }
            sMedians.Add(new Vector2((this.xInc * generation) + xOffset, this.yInc * (generationScore.median - this.minScore)));
            sMeans.Add(new Vector2((this.xInc * generation) + xOffset, this.yInc * (generationScore.mean - this.minScore)));
        }

        this.sMaxLine = DrawLine(sMaxs, Color.red, sMaxLine);
        this.sMinLine = DrawLine(sMins, Color.blue, sMinLine);
        this.sMedianLine = DrawLine(sMedians, Color.green, sMedianLine);
        this.sMeanLine = DrawLine(sMeans, Color.yellow, sMeanLine);
    }

    void MuteGlobalLines()
    {
        float alpha = 0.4f;
        MuteLine(this.minLine, alpha);
        MuteLine(this.maxLine, alpha);
        MuteLine(this.medianLine, alpha);
        MuteLine(this.meanLine, alpha);
    }

    /// <summary>
    /// Alpha is written to the material and to both end colours because DrawLine colours all three.
    /// </summary>
    void MuteLine(LineRenderer lineRenderer, float alpha)
    {
        Color color = lineRenderer.material.color;
        color.a = alpha;
        lineRenderer.material.color = color;
        lineRenderer.startColor = color;
        lineRenderer.endColor = color;
    }

    /// <summary>
    /// Horizontal line at score 0 from generation 0 to maxGeneration. For example, minScore -10 and
    /// yInc 2 put it at y = 20.
    /// </summary>
    void DrawZeroLine()
    {
        Vector2 pointA = new Vector2((this.xInc * 0) + this.xOffset, this.yInc * (0 - this.minScore));
        Vector2 pointB = new Vector2((this.xInc * this.maxGeneration) + this.xOffset, this.yInc * (0 - this.minScore));
        Color color = Color.black;
        color.a = 0.5f;

        this.DrawLine(new List<Vector3> { pointA, pointB }, color);
    }

    public LineRenderer DrawLine(List<Vector3> vectors, Color color)
    {
        return this.DrawLine(vectors, color, null);
    }

    /// <summary>
    /// Uses the given renderer if there is one. Otherwise it takes an inactive pooled object, or
    /// else creates a StatLine object with a LineRenderer on the UI sorting layer under the board.
    /// After that, the positions, width and colour are rewritten and the object is appended to
    /// lines.
    /// </summary>
    public LineRenderer DrawLine(List<Vector3> vectors, Color color, LineRenderer lineRenderer)
    {
        GameObject gObj = null;

        if (lineRenderer == null)
        {
            gObj = this.lineObjectPool.GetInActive();

            if (gObj == null)
            {

                gObj = new GameObject("StatLine");

                gObj.transform.SetParent(this.statDisplayBoard.transform, false);


                lineRenderer = gObj.AddComponent<LineRenderer>();

                lineRenderer.sortingOrder = 1;
                lineRenderer.sortingLayerName = "UI";
                lineRenderer.material = new Material(Shader.Find("Sprites/Default"));

                this.lineObjectPool.objects.Add(gObj);
            }
            else
            {
                gObj.SetActive(true);
                lineRenderer = gObj.GetComponent<LineRenderer>();
            }
        }
        else
        {
            lineRenderer.gameObject.SetActive(true);
            gObj = lineRenderer.gameObject;
        }


        lineRenderer.positionCount = vectors.Count;
        // The points are already in the board's local space, as produced by the mappings in Show,
        // so world space is turned off.
        lineRenderer.useWorldSpace = false;
        lineRenderer.startWidth = GameManager.instance.cameraManager.UILineBaseWidth();
        lineRenderer.endWidth = lineRenderer.startWidth;

        for (int i = 0; i < vectors.Count; i++)
        {
            Vector3 v = vectors[i];
            lineRenderer.SetPosition(i, v);
        }

        lineRenderer.material.color = color;
        lineRenderer.startColor = color;
        lineRenderer.endColor = color;

        this.lines.Add(gObj);

        return lineRenderer;
    }

    /// <summary>
    /// Set by the pointer enter and exit handlers below. It gates the hover work in Update.
    /// </summary>
    public bool isOver;
    public void OnPointerEnter(PointerEventData eventData)
    {
        this.isOver = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        this.isOver = false;
    }

    public void OnPointerClick(PointerEventData eventData)
    {

    }
}
