/*
 * Drives one species row. Setup stores the species and the owning scroll view and writes the name
 * label. A click raises the scroll view's select event with this species, and the score label is
 * refreshed every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpeciesObjectSingleButton : MonoBehaviour
{
    public SpeciesObject speciesObject;
    public Text speciesNameText;
    public Text maxScoreText;
    public SpeciesListPanel speciesListPanel;
    public SpeciesListSelectScrollView speciesListSelectScrollView;
    void Start()
    {
        GetComponent<Button>().onClick.AddListener(ClickEvent);
    }

    void ClickEvent()
    {
        speciesListSelectScrollView.onSelectSpeciesObject.Invoke(speciesObject);
    }

    void Update()
    {
        // This runs each frame, so the text follows later changes to the species score or to the
        // provider's answer. Without a provider it shows currentHighSortableScore.
        if(speciesListSelectScrollView.speceisObjectSingleButtonData != null)
        {
            maxScoreText.text = speciesListSelectScrollView.speceisObjectSingleButtonData.GetSecondaryButtonText(speciesObject);
        }
        else
        {
            maxScoreText.text = speciesObject.currentHighSortableScore.ToString();
        }
    }

    public void Setup(SpeciesObject _speciesObject, SpeciesListSelectScrollView _speciesListSelectScrollView)
    {
        this.speciesObject = _speciesObject;
        this.speciesListSelectScrollView = _speciesListSelectScrollView;

        string name = this.speciesObject.id;
        if (this.speciesListSelectScrollView.speceisObjectSingleButtonData != null)
        {
            name = this.speciesListSelectScrollView.speceisObjectSingleButtonData.GetPrimaryButtonText(this.speciesObject);
        }
        // If the provider returns null for the name, the label falls back to the species id.
        if (name == null)
        {
            name = this.speciesObject.id;
        }

        this.speciesNameText.text = name;
    }
}
