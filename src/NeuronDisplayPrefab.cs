/*
 * Displays one neuron of a bot's network inside the network panel. Setup binds the neuron and the
 * owning BotNNetPanel. ConnectNeuronDeps then draws one line per dependency by looking up the
 * other neuron's display through that panel, and Update recolours the node each frame from the
 * neuron's last value. Hovering makes the label fully opaque, leaving drops it to half alpha, and
 * a click raises onNeuronSelect with the neuron. Setup must come before ConnectNeuronDeps, and
 * every dependency's neuron must already have a display on the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class NeuronDisplayPrefab : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    public class NeuronSelectEvent : UnityEvent<BaseNeuron> { }

    protected BaseNeuron _neuron;

    public Text neuronTypeText;
    public Image neuronSprite;

    public bool isOver = false;

    public GameObject neuronDepPrefab;
    
    private BotNNetPanel botNNetPanel;

    public List<GameObject> neuronDepGameObjects = new List<GameObject>();

    public NeuronSelectEvent onNeuronSelect = new NeuronSelectEvent();

    public void Setup(BaseNeuron neuron, BotNNetPanel _botNNetPanel)
    {
        this._neuron = neuron;
        this.botNNetPanel = _botNNetPanel;
    }

    public BaseNeuron neuron
    {
        get
        {
            return this._neuron;
        }
    }

    // Use this for initialization
    void Start()
    {
        
    }

    public void ConnectNeuronDeps()
    {
        foreach (NeuronDep neuronDep in this._neuron.dependencies)
        {
            AddNeuronDep(neuronDep);
        }

    }

    private void AddNeuronDep(NeuronDep neuronDep)
     {
        NeuronDisplayPrefab NDP = botNNetPanel.GetNeuronDisplayPrefabById(neuronDep.depNeuron.id);

        // Signed angle from world +X to the target. For example, a target 300 to the right and 400
        // up gives about 53.13 degrees here, and a line length of 500 below.
        float angle = Vector2.SignedAngle(Vector2.right, NDP.transform.position - transform.position);

        // The line is created at this node's position, rotated to point at the dependency, and
        // then parented to the neuron display board with worldPositionStays false.
        GameObject newNeuronDep = GameObject.Instantiate(neuronDepPrefab, this.transform.position, Quaternion.Euler(new Vector3(0, 0, angle)));
        newNeuronDep.transform.SetParent(botNNetPanel.neuronDisplayBoard.transform, false);

        Vector3 distanceVector = NDP.transform.position - this.transform.position;


        SpriteRenderer newRenderer = newNeuronDep.GetComponentInChildren<SpriteRenderer>();
        // The width is the distance between the two nodes, and the height is fixed at 10.
        newRenderer.size = new Vector2(distanceVector.magnitude, 10);
    }

    // Update is called once per frame
    void Update()
    {
        // Nothing is drawn until Setup has assigned a neuron.
        if (neuron == null)
        {
            return;
        }

        this.neuronTypeText.text = neuron.ToString();

        // Each kind of neuron starts white and lowers one colour channel as lastValue rises:
        // hidden lowers blue, output lowers red and input lowers green. For example, a hidden
        // neuron at 0.25 gets (1, 1, 0.75). Other base types keep their current colour.
        switch(_neuron._base_type)
        {
            case "hidden":
                neuronSprite.color = new Color(1, 1, 1-neuron.lastValue);
                break;
            case "output":
                neuronSprite.color = new Color(1-neuron.lastValue, 1, 1);
                break;
            case "input":
                neuronSprite.color = new Color(1, 1-neuron.lastValue, 1);
                break;
        }
    }


    /// <summary>
    /// Events!
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        isOver = true;
        var newColor = neuronTypeText.color;
        newColor.a = 1.0f;
        neuronTypeText.color = newColor;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isOver = false;
        var newColor = neuronTypeText.color;
        newColor.a = 0.5f;
        neuronTypeText.color = newColor;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        this.onNeuronSelect.Invoke(this.neuron);
    }

}
