using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The board area of the level builder: in place mode a click puts the selected prefab there.
/// </summary>
public class LevelBuilderMainPanel : MonoBehaviour, IPointerClickHandler
{
    public void OnPointerClick(PointerEventData eventData)
    {
        LevelBuilderSidebarPanel sidebar = GameManager.instance.menuManager.levelBuilderSidebar;
        if (sidebar.mode != LevelBuilderSidebarPanel.LevelBuilderMode.PLACE_OBJECT)
        {
            return;
        }
        Vector3 position = Camera.main.ScreenToWorldPoint(eventData.position);
        LevelBuilderGameObjectSelectButton selected = sidebar.levelBuilderGameObjectSelectButton;
        GameManager.instance.boardManager.PlaceObject(selected.prefab, selected.type, position);
    }
}
