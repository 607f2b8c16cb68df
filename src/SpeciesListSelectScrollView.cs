/*
 * Builds a list of clickable species buttons under a content panel and passes clicks on to
 * listeners of onSelectSpeciesObject. Setup destroys the buttons from the previous call and stores
 * the optional label provider. It then makes one prefab copy per species through AddGameObject.
 * Each button reads the stored provider during its own Setup, so the provider has to be assigned
 * before any button is added.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SpeciesListSelectScrollView : MonoBehaviour
{
    public GameObject buttonPrefab;
    public Transform contentPanel;
    /// <summary>
    /// Optional label provider. When it is null, buttons fall back to the species id for the name
    /// and to the high score for the second text.
    /// </summary>
    public ISpeceisObjectSingleButtonData speceisObjectSingleButtonData;
    public List<SpeciesObjectSingleButton> speciesObjectSingleButtons = new List<SpeciesObjectSingleButton>();
    public SpeciesObjectSelectEvent onSelectSpeciesObject = new SpeciesObjectSelectEvent();
    public class SpeciesObjectSelectEvent : UnityEvent<SpeciesObject> { }

    public interface ISpeceisObjectSingleButtonData
    {
        string GetSecondaryButtonText(SpeciesObject speciesObject);
        string GetPrimaryButtonText(SpeciesObject speciesObject);
    }

    void Start()
    {

    }

    public void Setup(List<SpeciesObject> speciesObjects)
    {
        Setup(speciesObjects, null);
    }

    public void Setup(List<SpeciesObject> speciesObjects, ISpeceisObjectSingleButtonData _speceisObjectSingleButtonData)
    {
        // Null entries are skipped. Destroy only takes effect at the end of the frame, so
        // SetActive(false) hides the old buttons at once and keeps them from showing beside the
        // new ones for that frame.
        foreach (SpeciesObjectSingleButton singleButton in speciesObjectSingleButtons)
        {
            if (singleButton != null)
            {
                singleButton.gameObject.SetActive(false);
                Destroy(singleButton.gameObject);
            }
        }
        speciesObjectSingleButtons.Clear();

        speceisObjectSingleButtonData = _speceisObjectSingleButtonData;

        foreach (SpeciesObject speciesObject in speciesObjects)
        {
            AddGameObject(speciesObject);
        }
    }

    void Update()
    {
        
    }

    public void AddGameObject(SpeciesObject speciesObject)
    {
        GameObject obj = Instantiate(this.buttonPrefab);
        obj.transform.SetParent(null);
        obj.SetActive(true);
        // Passing false for worldPositionStays keeps the prefab's local layout, so the button is
        // not shifted to keep its world position under the panel.
        obj.transform.SetParent(contentPanel, false);
        SpeciesObjectSingleButton buttonObj = obj.GetComponent<SpeciesObjectSingleButton>();
        buttonObj.Setup(speciesObject, this);

        speciesObjectSingleButtons.Add(buttonObj);
    }
}
