/*
 * Setup stores the prefab, its type and the sidebar, labels the button with the prefab's name and
 * hooks the click. A click tells the sidebar which button is chosen and gives it the selected
 * colours, while Deselct restores the unselected colours.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A prefab in the level builder's sidebar; clicking it makes it the one placed.
/// </summary>
public class LevelBuilderGameObjectSelectButton : MonoBehaviour
{
    public GameObject prefab;
    public string type;
    public LevelBuilderSidebarPanel levelBuilderSidebarPanel;
    public Text nameText;

    public void Setup(GameObject _prefab, LevelBuilderSidebarPanel _levelBuilderSidebarPanel, string _type)
    {
        prefab = _prefab;
        levelBuilderSidebarPanel = _levelBuilderSidebarPanel;
        type = _type;
        nameText.text = prefab.name;
        GetComponent<Button>().onClick.AddListener(ClickEvent);
    }

    void ClickEvent()
    {
        levelBuilderSidebarPanel.SelectGameObject(this);
        // Both colour blocks come from the sidebar, so every button shares one look.
        GetComponent<Button>().colors = levelBuilderSidebarPanel.selectedColorBlock;
    }

    public void Deselct()
    {
        GetComponent<Button>().colors = levelBuilderSidebarPanel.unselectedColorBlock;
    }
}
