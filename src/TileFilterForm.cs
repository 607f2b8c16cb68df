/*
 * Edits a tile filter through a force-climb toggle and one generated toggle per tile prefab. Start
 * builds the tile toggles from the prefab manager, and each one starts on if its name is already
 * in the stored filter's tile types. Reading tileFilterData copies the current toggle states into
 * the stored object and returns that same instance. Assigning a filter replaces the stored object
 * and pushes its values onto the existing toggles.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class TileFilterForm : MonoBehaviour
{
    protected TileFilterData _tileFilterData = new TileFilterData();
    public TileFilterData tileFilterData
    {
        get
        {
            this._tileFilterData.forceClimb = this.forceClimbToggle.isOn;
            // Tile types are rebuilt only from toggles that are on, keyed by toggle name, which
            // AddToggle sets to the tile prefab name.
            this._tileFilterData.tileTypes.Clear();
            foreach (Toggle toggle in this.tileToggles)
            {
                if (toggle.isOn == true)
                {
                    this._tileFilterData.tileTypes.Add(toggle.name);
                }
            }
            return this._tileFilterData;
        }
        set
        {
            // Setting null keeps the data and the toggles as they are.
            if(value == null)
            {
                return;
            }
            this._tileFilterData = value;

            this.forceClimbToggle.isOn = this._tileFilterData.forceClimb;
            foreach (Toggle toggle in this.tileToggles)
            {
                // Toggles whose names are missing from tileTypes are switched off, so the toggles
                // match the assigned list exactly.
                toggle.isOn = this._tileFilterData.tileTypes.Contains(toggle.name);
            }
        }
    }
    public Toggle forceClimbToggle;
    public Toggle hasSeenBeforeToggle;
    public Toggle hasEnteredBeforeToggle;
    public List<Toggle> tileToggles = new List<Toggle>();
    public Transform tileMultiSelectScrollViewContent;
    public GameObject tileMultiSelectScrollViewTogglePrefab;
    // Start is called before the first frame update
    void Start()
    {
        GameObject[] tiles = GameManager.instance.prefabManager.tiles;
        foreach (GameObject tile in tiles)
        {
            this.AddToggle(tile.name);
        }

        this.hasSeenBeforeToggle.isOn = false;
        this.hasEnteredBeforeToggle.isOn = false;
    }

    void AddToggle(string tileName)
    {
        GameObject obj = Instantiate(this.tileMultiSelectScrollViewTogglePrefab);
        obj.transform.SetParent(null);
        obj.SetActive(true);
        // Passing false for worldPositionStays keeps the prefab's local layout inside the scroll
        // view content.
        obj.transform.SetParent(tileMultiSelectScrollViewContent, false);

        Toggle toggle = obj.GetComponent<Toggle>();
        toggle.name = tileName;

        Text text = toggle.GetComponentInChildren<Text>();
        text.text = tileName;
        
        // Reflects a filter assigned before Start, because the setter can only update toggles that
        // already exist.
        toggle.isOn = this._tileFilterData.tileTypes.Contains(toggle.name);

        tileToggles.Add(toggle);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void ChangeEvent()
    {

    }
}
