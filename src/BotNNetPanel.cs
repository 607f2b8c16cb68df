/*
 * Draws a bot's neural network on a UI board. Show clears the previous drawing, works out the
 * spacing, and creates one display object per neuron. It then draws a LineRenderer for each
 * dependency and writes the mutation history and debug breakdowns into the info text. All neurons
 * must exist before lines are drawn, because line drawing looks up each dependency's display
 * object by id. Neuron displays are destroyed on Clear, while line objects are only deactivated
 * and reused from a pool. Selecting a neuron re-evaluates it, shows its details and sets line
 * transparency to highlight its dependencies. Line widths follow camera zoom.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using System.Collections;
using System.Collections.Generic;

public class BotNNetPanel : MonoBehaviour
{
    /// <summary>
    /// Set by Show and cleared on close. InitNeuron and NeuronSelectEvent read it, so Show must run
    /// before them.
    /// </summary>
    protected BotController botController = null;

    public GameObject neuronDisplayBoard;
    public GameObject neuronDisplayPrefab;
    public GameObject neuronDepPrefab;
    public Material lineMaterial;
    public Button closeButton;
    public Text infoText;

    /// <summary>
    /// Layer count and spacing are computed in Show and then read by InitNeuron for every neuron.
    /// </summary>
    protected int hiddenLayerCount;
    protected float neuronXSpacing;
    protected float neuronYSpacing;
    protected RectTransform rectTransform;

    /// <summary>
    /// Keyed by neuron id. DrawNeuronDeps and GetNeuronDisplayPrefabById look displays up here.
    /// </summary>
    protected IDictionary<string, NeuronDisplayPrefab> neurons = new Dictionary<string, NeuronDisplayPrefab>();
    /// <summary>
    /// These maps are keyed by insertion order, so Count is the next free index, and that index
    /// sets a neuron's vertical position.
    /// </summary>
    protected IDictionary<int, NeuronDisplayPrefab> outputNeurons = new Dictionary<int, NeuronDisplayPrefab>();
    protected IDictionary<int, NeuronDisplayPrefab> inputNeurons = new Dictionary<int, NeuronDisplayPrefab>();
    protected IDictionary<int, IDictionary<int, NeuronDisplayPrefab>> hiddenNeurons = new Dictionary<int, IDictionary<int, NeuronDisplayPrefab>>();

    /// <summary>
    /// One holder per drawn dependency. Zoom changes and neuron selection walk this list to restyle
    /// the lines.
    /// </summary>
    protected List<NeuronDepLineHolder> lines = new List<NeuronDepLineHolder>();

    protected ObjectPoolCollection lineObjectPool = new ObjectPoolCollection();

    /// <summary>
    /// Links a line to the neuron that owns the dependency and to the dependency itself, so width
    /// and transparency can be recomputed from its weight and enabled state.
    /// </summary>
    public class NeuronDepLineHolder
    {
        public BaseNeuron baseNeuron;
        public NeuronDep neuronDep;
        public LineRenderer lineRenderer;
    }

    // Start is called before the first frame update
    void Start()
    {
        closeButton.onClick.AddListener(CloseButtonClickEvent);
        // Registers the zoom callback, so line widths are recomputed when the camera zoom changes.
        GameManager.instance.cameraManager.OnZoomChange(OnZoomChange);
    }

    void CloseButtonClickEvent()
    {
        gameObject.SetActive(false);
        botController = null;
        Clear();
    }

    public NeuronDisplayPrefab GetNeuronDisplayPrefabById(string _id)
    {
        // The dictionary indexer throws KeyNotFoundException for an id that has no display.
        return neurons[_id];
    }

    public void Show(BotController _botController)
    {
        botController = _botController;

        //Clear
        Clear();

        hiddenLayerCount = botController.nNet.hiddenNeuronLayers.Keys.Count;

        //position neurons
        rectTransform = neuronDisplayBoard.transform as RectTransform;
        // A 50-unit margin is kept on each side, and the width is split into input, hidden and
        // output columns. For example, width 700 with 2 hidden layers gives 600/4 = 150 per
        // column, so inputs sit at x=50 and outputs at 50+3*150 = 500.
        neuronXSpacing = (rectTransform.rect.width - 100) / (2 + hiddenLayerCount);
        neuronYSpacing = (rectTransform.rect.height - 100) / botController.nNet.inputNeurons.Count;

        // All neuron displays are created before any line is drawn.
        foreach (BaseNeuron neuron in botController.nNet.neurons.Values)
        {
            InitNeuron(neuron);
        }

        // Must come after every InitNeuron, because DrawNeuronDeps indexes neurons by each
        // dependency's id.
        UpdateNeuronDeps();

        //Info Text
        DebugManager.NNetDebugData debugData = GameManager.instance.debugManager.DebugNNet(botController.nNet);

        infoText.text = string.Empty;

        List<string> historyLines = new List<string>();

        foreach (NNetData.NNetMutateHistory his in botController.nNet.history)
        {
            historyLines.Add(his.ToString());
        }

        // The history is printed in the reverse of its stored order, so the last stored entry
        // appears first.
        historyLines.Reverse();

        foreach (string l in historyLines)
        {
            infoText.text += l + "\n";
        }

        infoText.text += "---------------------------\n";
        infoText.text += "Total Genomes: " + debugData.totalGenomeCount + "\n";
        infoText.text += "---------------------------\n";

        foreach (string key in debugData.speciesBreakdown.Keys)
        {
            infoText.text += key + " - " + debugData.speciesBreakdown[key] + "\n";
        }

        infoText.text += "---------------------------\n";

        foreach (string key in debugData.botBreakdown.Keys)
        {
            infoText.text += key + " - " + debugData.botBreakdown[key] + "\n";
        }
    }

    void OnZoomChange()
    {
        foreach (NeuronDepLineHolder lineHolder in lines)
        {
            // Width is the base width times (|weight| + 0.2). For example, weight -1.5 gives
            // base*1.7, and a zero weight still gives a visible base*0.2.
            lineHolder.lineRenderer.startWidth = GameManager.instance.cameraManager.UILineBaseWidth() * (Mathf.Abs(lineHolder.neuronDep.weight) + 0.2f);
            lineHolder.lineRenderer.endWidth = lineHolder.lineRenderer.startWidth;
        }
    }

    void UpdateNeuronDeps()
    {
        // Lines are only deactivated, not destroyed. Every created line is kept in lineObjectPool,
        // where DrawNeuronDeps looks for reusable objects.
        foreach (NeuronDepLineHolder lineHolder in lines)
        {
            if (lineHolder != null)
            {
                lineHolder.lineRenderer.gameObject.SetActive(false);
            }
        }

        lines.Clear();

        foreach (NeuronDisplayPrefab neuronDisplayPrefab in neurons.Values)
        {
            DrawNeuronDeps(neuronDisplayPrefab);
        }
    }

    public void Clear()
    {
        //neurons

        List<NeuronDisplayPrefab> toRemove = new List<NeuronDisplayPrefab>();

        // The values are copied into toRemove before anything is destroyed. The dictionaries are
        // emptied only after the lines are handled.
        foreach (NeuronDisplayPrefab neuronDisplayPrefab in neurons.Values)
        {
            toRemove.Add(neuronDisplayPrefab);
        }

        foreach (NeuronDisplayPrefab neuronDisplayPrefab in toRemove)
        {
            neuronDisplayPrefab.gameObject.SetActive(false);
            Destroy(neuronDisplayPrefab.gameObject);
            // Destroys the object and the component separately.
            Destroy(neuronDisplayPrefab);
        }

        //lines
        foreach (NeuronDepLineHolder lineHolder in lines)
        {
            if (lineHolder != null)
            {
                lineHolder.lineRenderer.gameObject.SetActive(false);
            }
        }

        // Clearing these maps resets the per-type counts to zero, so the next Show places neurons
        // starting from the top again.
        neurons.Clear();
        outputNeurons.Clear();
        inputNeurons.Clear();
        hiddenNeurons.Clear();
    }

    public NeuronDisplayPrefab InitNeuron(BaseNeuron neuron)
    {
        //Get position
        Vector2 pos = new Vector2();

        // Position depends on _base_type. Any other value leaves pos at (0, 0).
        switch (neuron._base_type)
        {
            case "output":
                // Outputs are spread over the usable height by their own count. For example,
                // height 500 with 4 outputs gives a spacing of 100, so y is 50, 150, 250 and 350
                // in the rightmost column.
                pos.y = 50 + outputNeurons.Count * ((rectTransform.rect.height - 100) / botController.nNet.outputNeurons.Count);
                pos.x = 50 + (1 + hiddenLayerCount) * neuronXSpacing;
                break;
            case "input":
                // Inputs use the same vertical spread, based on the input count, and all sit in
                // the left column at x=50.
                pos.y = 50 + inputNeurons.Count * ((rectTransform.rect.height - 100) / botController.nNet.inputNeurons.Count);
                pos.x = 50;
                break;
            case "hidden":
                HiddenNeuron hiddenNeuron = (HiddenNeuron)neuron;

                // The first neuron seen in a layer creates that layer's map.
                if (!hiddenNeurons.ContainsKey(hiddenNeuron.layer))
                {
                    hiddenNeurons.Add(hiddenNeuron.layer, new Dictionary<int, NeuronDisplayPrefab>());
                }

                pos.y = 50 + hiddenNeurons[hiddenNeuron.layer].Count * ((rectTransform.rect.height - 100) / botController.nNet.hiddenNeuronLayers[hiddenNeuron.layer].Count);
                // Hidden x is random and not tied to a layer column. Range(5, 95) on ints gives 5
                // to 94 percent of (1 + layers) * spacing. For example, 2 layers and spacing 150
                // give 50 + 22.5 up to 50 + 423. Positions therefore change on every Show.
                pos.x = 50 + UnityEngine.Random.Range(5, 95) * 0.01f * ((1 + hiddenLayerCount) * neuronXSpacing);
                break;
        }

        //Instantiate
        GameObject neuronGameObject = Instantiate(this.neuronDisplayPrefab, pos, Quaternion.identity);
        // worldPositionStays false makes pos act as the local position inside the board.
        neuronGameObject.transform.SetParent(neuronDisplayBoard.transform, false);
        NeuronDisplayPrefab neuronDisplayPrefab = neuronGameObject.GetComponent<NeuronDisplayPrefab>();

        // Dictionary.Add throws ArgumentException if two neurons share an id.
        neurons.Add(neuron.id, neuronDisplayPrefab);

        neuronDisplayPrefab.Setup(neuron, this);

        //Keep record
        switch (neuron._base_type)
        {
            case "output":
                // The key is the count before the add, so indices run 0, 1, 2 and match the
                // position computed above.
                outputNeurons.Add(outputNeurons.Count, neuronDisplayPrefab);
                break;
            case "input":
                inputNeurons.Add(inputNeurons.Count, neuronDisplayPrefab);
                break;
            case "hidden":
                HiddenNeuron hiddenNeuron = (HiddenNeuron)neuron;
                // Same index scheme, counted separately for each hidden layer.
                hiddenNeurons[hiddenNeuron.layer].Add(hiddenNeurons[hiddenNeuron.layer].Count, neuronDisplayPrefab);
                break;
        }

        neuronDisplayPrefab.onNeuronSelect.AddListener(NeuronSelectEvent);

        return neuronDisplayPrefab;
    }

    void NeuronSelectEvent(BaseNeuron baseNeuron)
    {
        // Resets the eye caches and the neuron's evaluated flag so that Evaluate recomputes
        // lastValue for this tick. This only happens while the bot's entity exists.
        if (botController.entity != null)
        {
            foreach (Eye bioInput in botController.bioInputs)
            {
                bioInput.ResetCache();
            }

            baseNeuron.hasBeenEvaluatedThisTick = false;

            baseNeuron.Evaluate();
        }

        //highlight neuron
        GameManager.instance.debugManager.SetDebugNeuron(baseNeuron);

        infoText.text = string.Empty;
        infoText.text += baseNeuron.id + "\n";
        infoText.text += baseNeuron.GetType().Name + "\n";
        infoText.text += baseNeuron.lastValue + "\n";

        infoText.text += "Origen NNet:" + baseNeuron.origenNNetId + "\n";
        infoText.text += "Origen Gen:" + baseNeuron.origenGen + "\n";
        infoText.text += "Origen Species:" + baseNeuron.origenSpecies + "\n";

        //Highlight dependent neurons lines
        foreach (NeuronDepLineHolder lineHolder in lines)
        {
            // Each line keeps its red or blue colour and only its alpha changes. Lines of the
            // selected neuron get 0.9, or 0.5 if disabled. All other lines get 0.3, or 0.05 if
            // disabled.
            Color c = lineHolder.lineRenderer.material.color;

            if (lineHolder.baseNeuron.id == baseNeuron.id)
            {
                c.a = 0.9f;

                if (!lineHolder.neuronDep.enabled)
                {
                    c.a = 0.5f;
                }

                infoText.text += "---------------------\n";
                infoText.text += "Dep Neruon Id: " + lineHolder.neuronDep.depNeuron.id + "\n";
                infoText.text += "Weight: " + lineHolder.neuronDep.weight + "\n";
                infoText.text += "Enabled: " + lineHolder.neuronDep.enabled + "\n";
                infoText.text += "Last Value: " + lineHolder.neuronDep.lastValue + "\n";
                infoText.text += "Origen Gen: " + lineHolder.neuronDep.origenGen + "\n";
                infoText.text += "Origen Species: " + lineHolder.neuronDep.origenSpecies + "\n";
                infoText.text += "Origen NNetID: " + lineHolder.neuronDep.origenNNetId + "\n";
            }
            else
            {
                c.a = 0.3f;

                if (!lineHolder.neuronDep.enabled)
                {
                    c.a = 0.05f;
                }
            }

            // The colour is written to the material and to both line ends so the drawn line
            // matches it.
            lineHolder.lineRenderer.material.color = c;
            lineHolder.lineRenderer.startColor = c;
            lineHolder.lineRenderer.endColor = c;
        }
    }

    void DrawNeuronDeps(NeuronDisplayPrefab _neuronDisplayPrefab)
    {
        foreach (NeuronDep dep in _neuronDisplayPrefab.neuron.dependencies)
        {
            // Throws KeyNotFoundException if a dependency's neuron has no display object.
            NeuronDisplayPrefab depNeuronDisplayPrefab = neurons[dep.depNeuron.id];

            // Reuses a pooled line when one is available. If the pool returns null, a new line is
            // created.
            GameObject line = lineObjectPool.GetInActive();
            LineRenderer lineRenderer = null;

            if (line == null)
            {
                line = new GameObject("StatLine");

                line.transform.SetParent(neuronDisplayBoard.transform, false);

                lineRenderer = line.AddComponent<LineRenderer>();
                lineRenderer.sortingOrder = 1;
                lineRenderer.sortingLayerName = "UI";
                // Each new line gets its own Material, so colour changes on one line do not affect
                // the others.
                lineRenderer.material = new Material(Shader.Find("Sprites/Default"));

                // Adding the line to the pool lets later draws reuse it.
                lineObjectPool.objects.Add(line);
            }
            else
            {
                line.SetActive(true);
                lineRenderer = line.GetComponent<LineRenderer>();
            }

            lineRenderer.positionCount = 2;
            // Local space matches the localPosition endpoints, since the line and both neurons are
            // children of the board.
            lineRenderer.useWorldSpace = false;
            lineRenderer.startWidth = GameManager.instance.cameraManager.UILineBaseWidth() * (Mathf.Abs(dep.weight) + 0.2f);
            lineRenderer.endWidth = lineRenderer.startWidth;

            Vector3 pointA = _neuronDisplayPrefab.transform.localPosition;
            lineRenderer.SetPosition(0, pointA);

            Vector3 pointB = depNeuronDisplayPrefab.transform.localPosition;
            lineRenderer.SetPosition(1, pointB);

            // Negative weights are blue and all others red. The base alpha is 0.3, and disabled or
            // zero-weight dependencies drop to 0.05.
            Color c = Color.red;

            if (dep.weight < 0)
            {
                c = Color.blue;
            }

            c.a = 0.3f;

            if (!dep.enabled || dep.weight.Equals(0))
            {
                c.a = 0.05f;
            }

            lineRenderer.material.color = c;
            lineRenderer.startColor = c;
            lineRenderer.endColor = c;

            NeuronDepLineHolder lineHolder = new NeuronDepLineHolder();
            lineHolder.lineRenderer = lineRenderer;
            lineHolder.neuronDep = dep;
            lineHolder.baseNeuron = _neuronDisplayPrefab.neuron;

            lines.Add(lineHolder);
        }
    }

    /// <summary>
    /// Expects "neuronId|depNeuronId". Fewer than two parts throws IndexOutOfRangeException, and an
    /// unknown first id throws KeyNotFoundException.
    /// </summary>
    void NeuronDepClickEvent(string neuronIds)
    {
        string[] ids = neuronIds.Split('|');

        string id = ids[0];
        string id2 = ids[1];

        NeuronDep nD = null;

        BaseNeuron connectingNeuron = botController.nNet.neurons[id];

        // If several dependencies match, the last one wins.
        foreach (NeuronDep dep in connectingNeuron.dependencies)
        {
            if (dep.depNeuron.id == id2)
            {
                nD = dep;
            }
        }

        if (nD == null)
        {
            // No matching dependency is an error, and nothing is written to the info text.
            throw new Exception("Could not find NeuronDep: " + neuronIds);
        }

        infoText.text = string.Empty;
        infoText.text += "Connecting Neuron: " + connectingNeuron.id + "\n";
        infoText.text += "To Neuron: " + nD.depNeuron.id + "\n";
        infoText.text += "Weight: " + nD.weight + "\n";

        if (nD.enabled)
        {
            infoText.text += "State: enabled\n";
        }
        else
        {
            infoText.text += "State: DISABLED\n";
        }

        infoText.text += "Innovation Num: " + nD.innovationNumber + "\n";
        infoText.text += "Origen NNet:" + nD.origenNNetId + "\n";
        infoText.text += "Origen Gen:" + nD.origenGen + "\n";
        infoText.text += "Origen Species:" + nD.origenSpecies + "\n";
    }

    // Update is called once per frame
    void Update()
    {

    }
}
