using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The island map: one tile per room of the level. In standard mode an explored tile travels to its
/// room; in exploration mode an explorable tile becomes the room the exploration works on.
/// </summary>
public class Map : ScalingPopup
{
    #region External references
    // Inactive tile model: a UIButton and a UISprite on its root, a UILabel below.
    [SerializeField]
    protected GameObject _tileTemplate;
    [SerializeField]
    protected Transform _tilesContainerTR;
    [SerializeField]
    protected Vector2 _tileSize = new Vector2(64f, 64f);
    [SerializeField]
    protected GameObject _currentRoomMarkerGO;
    [SerializeField]
    protected UILabel _modeLbl;
    #endregion

    #region Local variables
    protected class MapTile
    {
        public GameObject GO;
        public UIButton Button;
        public UISprite Sprite;
        public UILabel Label;
    }

    protected Dictionary<Vector2, MapTile> _tiles = new Dictionary<Vector2, MapTile>();
    protected bool _explorationMode;
    #endregion

    #region Level loading
    public void CreateTile(Vector2 pos, E_RoomType roomType, int roomSeverity)
    {
        MapTile tile = new MapTile();
        tile.GO = NGUITools.AddChild(_tilesContainerTR.gameObject, _tileTemplate);
        tile.GO.name = string.Format("Tile_{0}_{1}", (int)pos.x, (int)pos.y);
        tile.GO.transform.localPosition = new Vector3(pos.x * _tileSize.x, -pos.y * _tileSize.y, 0f);
        tile.Button = tile.GO.GetComponent<UIButton>();
        tile.Sprite = tile.GO.GetComponent<UISprite>();
        tile.Label = tile.GO.GetComponentInChildren<UILabel>(true);
        tile.Button.onClick = new List<EventDelegate>() { new EventDelegate(() => OnTileClicked(pos)) };
        _tiles[pos] = tile;

        RefreshTile(pos);
    }

    /// <summary>
    /// Called once every tile exists.
    /// </summary>
    public override void Init()
    {
        base.Init();

        foreach (Vector2 pos in _tiles.Keys)
            RefreshTile(pos);
    }

    /// <summary>
    /// The tile model is only needed while the level is built.
    /// </summary>
    public void ResourcesCleanup()
    {
        _tileTemplate = null;
    }
    #endregion

    #region Tiles
    /// <summary>
    /// Refreshes the room's tile and its neighbours, whose explorability depends on it.
    /// </summary>
    public void UpdateTilesInfo(Vector2 pos)
    {
        RefreshTile(pos);
        RefreshTile(pos + new Vector2(-1f, 0f));
        RefreshTile(pos + new Vector2(1f, 0f));
        RefreshTile(pos + new Vector2(0f, -1f));
        RefreshTile(pos + new Vector2(0f, 1f));
    }

    /// <summary>
    /// Explored rooms show their type; explorable ones show how much is explored; the others are
    /// unknown. Only the tiles the current mode can use are enabled.
    /// </summary>
    protected void RefreshTile(Vector2 pos)
    {
        MapTile tile;
        if (!_tiles.TryGetValue(pos, out tile))
            return;

        Room room = Room.GetRoomAtPos(pos);
        tile.GO.SetActive(room != null);
        if (room == null)
            return;

        bool explorable = room._IsExplorable;
        tile.Sprite.spriteName = "Map_" + (room._IsExplored ? room.RoomType : E_RoomType.Unknown);
        tile.Label.text = explorable ? string.Format("{0}%", Mathf.FloorToInt(room._ExploredValuePercentage)) : string.Empty;
        tile.Button.isEnabled = _explorationMode ? explorable : room._IsExplored && room != TPSingleton<Logic>.Get().CurrentRoom;
    }

    protected void OnTileClicked(Vector2 pos)
    {
        Room room = Room.GetRoomAtPos(pos);
        if (_explorationMode)
        {
            if (!room._IsExplorable)
                return;
            TPSingleton<Logic>.Get().CurrentlyExploredRoom = room;
            Hide();
        }
        else if (room._IsExplored)
        {
            Hide();
            room.GoToThisRoom();
        }
    }
    #endregion

    #region PopUp
    public void Display(bool explorationMode)
    {
        _explorationMode = explorationMode;
        Init();

        if (_modeLbl != null)
            _modeLbl.text = Localization.Get(explorationMode ? "Map_ExplorationMode" : "Map_StandardMode");

        MapTile currentTile;
        Room currentRoom = TPSingleton<Logic>.Get().CurrentRoom;
        if (_currentRoomMarkerGO != null && currentRoom != null && _tiles.TryGetValue(currentRoom.MapPosition, out currentTile))
            _currentRoomMarkerGO.transform.localPosition = currentTile.GO.transform.localPosition;

        Display();
    }

    public void DisplayStandardMode()
    {
        Display(false);
    }

    public void DisplayExplorationMode()
    {
        Display(true);
    }

    public override void OnPopupDisplay()
    {
        base.OnPopupDisplay();

        // Deactivate free camera movement
        ParallaxScrollingCam.Get(false).EnableManualScrolling(false, false);
    }

    public override void OnPopupHide()
    {
        base.OnPopupHide();

        ParallaxScrollingCam.Get(false).EnableManualScrolling(true, false);
    }
    #endregion
}
