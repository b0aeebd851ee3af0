using BlackHole;
using SoulEngine;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A paged horizontal strip of maps (on the map panel's "ScrollView"): its first child is the content,
/// whose children are the pages, named by map id. The arrows turn one page; when a drag lets go the
/// content snaps to the nearest page; the page it opens on and a new page are told with "MapScroll".
/// </summary>
public class ScrollTools : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public int Cur_MapId;
    /// <summary>The page shown, from 0.</summary>
    public int cur_index;
    private const float PageWidth = 720f;

    private Transform _content;
    private bool _pressed;

    void Awake()
    {
        _content = transform.childCount > 0 ? transform.GetChild(0) : transform;
    }

    /// <summary>
    /// Opens on the selected map's page and tells it with "MapScroll".
    /// </summary>
    void OnEnable()
    {
        GoTo(0);
        for (int i = 0; i < _content.childCount; i++)
        {
            if (_content.GetChild(i).name == HoleDataMgr.UserData.CurMapId.ToString())
            {
                GoTo(i);
                break;
            }
        }
        EventControl.Dispatch(this, "MapScroll");
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        _pressed = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        _pressed = false;
    }

    void Update()
    {
        if (_pressed || _content.localPosition.x == -cur_index * PageWidth)
        {
            return;
        }
        int page = Mathf.FloorToInt(-_content.localPosition.x / PageWidth + 0.5f);
        bool changed = page != cur_index;
        GoTo(page);
        if (changed)
        {
            EventControl.Dispatch(this, "MapScroll");
        }
    }

    public void TurnLeft()
    {
        GoTo(cur_index - 1);
    }

    public void TurnRight()
    {
        GoTo(cur_index + 1);
    }

    private void GoTo(int index)
    {
        if (_content.childCount == 0)
        {
            return;
        }
        cur_index = System.Math.Max(0, System.Math.Min(index, _content.childCount - 1));
        int mapId;
        if (int.TryParse(_content.GetChild(cur_index).name, out mapId))
        {
            Cur_MapId = mapId;
        }
        Vector3 position = _content.localPosition;
        _content.localPosition = new Vector3(-cur_index * PageWidth, position.y, position.z);
    }
}
