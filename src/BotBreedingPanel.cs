/*
 * Fills a text panel for one breed action: each parent's id and species, the child net's neuron
 * count, the total of its neurons' dependencies, and a compare score against each parent's net.
 * Show activates the panel and rebuilds the text from empty, and the close button, wired in Start,
 * only hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a breed action: its parents and how the child compares to each.
/// </summary>
public class BotBreedingPanel : MonoBehaviour
{
    public Text infoText;
    public Button closeButton;

    void Start()
    {
        closeButton.onClick.AddListener(CloseButtonClickEvent);
    }

    public void Show(BreedAction breedAction)
    {
        gameObject.SetActive(true);
        int depCount = 0;
        foreach (BaseNeuron neuron in breedAction.resultNNet.neurons.Values)
        {
            depCount += neuron.dependencies.Count;
        }
        infoText.text = string.Empty;
        foreach (BotController parent in breedAction.parents)
        {
            infoText.text += "Parent: " + parent.id + " (" + parent.speciesObject.id + ")\n";
        }
        infoText.text += "Child Neurons: " + breedAction.resultNNet.neurons.Count + "\n";
        infoText.text += "Child Dependencies: " + depCount + "\n";
        foreach (BotController parent in breedAction.parents)
        {
            infoText.text += "Compare to " + parent.id + ": " + BreedAction.Compare(breedAction.resultNNet, parent.nNet).score + "\n";
        }
    }

    void CloseButtonClickEvent()
    {
        gameObject.SetActive(false);
    }
}
