/*
 * Builds the world map from a text file, then scatters named entities across its rooms.
 * LoadLevelData splits each line into two-character room codes: the first character is the room
 * type and the second a severity digit. ParseLevelData turns those codes into a Room grid indexed
 * [column, line] and creates a matching map tile for each. DistributeEntities must run after
 * loading, since it groups _Rooms by severity and type in _RoomsLookup before placing entities.
 * The remaining queries read _Rooms for exploration state. Both loading steps are coroutines that
 * yield often, spreading the work over frames.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

// ---

public class LevelData : TPSingleton<LevelData>
{
    /// <summary>
    /// Raw tokens per file line, alive only during loading; ResourcesCleanup nulls it once parsing
    /// is done.
    /// </summary>
    private string[][]          _LevelCodes = null;

    /* used to quick-query the EntitiesNames lists */
    public List<Room>[,]        _RoomsLookup { get; protected set; }

    // -------------------------
    // -------------------------

    public LevelDataDebug   CustomDebug;

    ///////

    public Room[,]      _Rooms                  { get; protected set; }
    /// <summary>
    /// Cleared and nulled by ResourcesCleanup at the end of LoadLevelData.
    /// </summary>
    public SavedData_Room[,]   LoadedDataRooms { get; set; }

    #region TPSingleton

    protected override void Awake()
    {
        base.Awake();
    }

    // ---

    protected override void Start()
    {
        base.Start();
    }

    // ---

    protected override void Update()
    {
        base.Update();
    }

    #endregion

    ///////

    #region TPSingleton

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    // ---

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    #endregion

    // -----

    public IEnumerator LoadLevelData(TextAsset file)
    {
        // A null result is treated as a failed load; the coroutine stops before any state is
        // touched.
        List<string>    fileLines = FileLoader.Load(file, true);
        if(fileLines == null)
        {
            TPDebug.LogError(string.Format("Couldn't load level file \"{0}\"", file.name), this);

            yield break;
        }

        // One row per file line; rows for empty lines are left unassigned.
        _LevelCodes = new string[fileLines.Count][];

        // -----

        for(int i = 0, iMax = fileLines.Count;
                i < iMax;
                ++i)
        {
            // Only non-empty lines are split on single spaces into room tokens.
            if(string.IsNullOrEmpty(fileLines[i]) == false) // test the line itself cuz it's a parsed line, removing extra spaces
            {
                string[]    line = fileLines[i].Split(' ');
                _LevelCodes[i] = line;
            }
        }

        // -----

        yield return null;

        // Waits for parsing to finish, so the steps below see a complete _Rooms grid.
        yield return StartCoroutine(ParseLevelData());

        // The explored percentage is stored only when Get(true) returns an instance.
        if(TPSingleton<GooglePlayAchievements>.Get(true) != null)
            TPSingleton<GooglePlayAchievements>.Get().MapExplored = TPSingleton<LevelData>.Get().GetExploredRoomsPercentage();

        Room.LoadResourcesCleanup();
        TPSingleton<Logic>.Get().Map.ResourcesCleanup();
        // Runs last, after the grid has been built and the percentage read.
        ResourcesCleanup();
    }

    private IEnumerator ParseLevelData()
    {
        // Width is taken from the longest row. The array is indexed [column, line], that is [x, y].
        int width = 0;
        for(int i = 0; i < _LevelCodes.Length; ++i)
            width = Mathf.Max(width, _LevelCodes[i].Length);
        // For example, rows of 3, 5 and 4 tokens give a 5 by 3 grid; cells past a shorter row's
        // end stay null.
        _Rooms = new Room[width, _LevelCodes.Length];

        int nbExploredButNotVisitedRooms = 0;

        for(int i = 0, iMax = _LevelCodes.Length;
                i < iMax;
                ++i)
        {
            for(int j = 0, jMax = _LevelCodes[i].Length;
                    j < jMax;
                    ++j)
            {
                // Only exact two-character tokens are parsed; others are logged, and their cell
                // stays null with no tile created.
                if(_LevelCodes[i][j].Length != 2)
                {
                    TPDebug.LogError(string.Format("Couldn't parse level data for room ({0},{1}): invalid data format => {2}", j, i, _LevelCodes[i][j]), this);
                }
                else
                {
                    if(_extendedDebug.Logs == true)
                        TPDebug.Log(_LevelCodes[i][j], null);

                    E_RoomType  roomType = ParseRoomTypeFromText(_LevelCodes[i][j][0]);
                    int         roomSeverity = ParseRoomSeverityFromText(_LevelCodes[i][j][1]);

                    // The token's column j becomes x and its row i becomes y, so "j3" at column 2
                    // of row 4 creates a Jungle room of severity 3 at (2, 4).
                    _Rooms[j, i] = Room.CreateRoom(new Vector2(j, i), roomType, roomSeverity);

                    // Counts rooms that are explored but never visited; this count feeds the map
                    // button notification after the loop.
                    if(_Rooms[j, i] != null && _Rooms[j, i]._IsExplored && _Rooms[j, i]._HasBeenVisitedOnce == false)
                        nbExploredButNotVisitedRooms++;

                    TPSingleton<Logic>.Get().Map.CreateTile(new Vector2(j, i), roomType, roomSeverity);

                    yield return null;
                }
            }

            // Shows the next loading message once, near the middle row: with 7 rows,
            // CeilToInt(3.5) = 4.
            if(i == Mathf.CeilToInt(iMax * 0.5f))
                TPSingleton<Logic>.Get().DisplayNextNewGameLoadingMessage();

            yield return null;
        }

        TPSingleton<Logic>.Get().MapButtonNotif.Setup(nbExploredButNotVisitedRooms, false);

        TPSingleton<Logic>.Get().Map.Init();

        if(_extendedDebug.Logs == true)
            TPDebug.Log("Level parsed.", this);
    }

    // -----

    private E_RoomType ParseRoomTypeFromText(char roomCode)
    {
        // Characters outside the list map to E_RoomType.Error instead of failing.
        switch(roomCode)
        {
            case 'c': return E_RoomType.Camp;
            case 'b': return E_RoomType.Beach;
            case 's': return E_RoomType.Shore;
            case 'j': return E_RoomType.Jungle;
            case 'l': return E_RoomType.Lake;
            case 'r': return E_RoomType.Rocky;
            case '!': return E_RoomType.Unreachable;
            default :
                        return E_RoomType.Error;
        }
    }

    // -----

    private int ParseRoomSeverityFromText(char roomCode)
    {
        int value;
        // Only a single digit parses, so severity ranges 0 to 9; any other character yields -1.
        if(int.TryParse(roomCode.ToString(), out value) == true)
            return value;

        return -1;
    }

    // -----

    private void ResourcesCleanup()
    {
        if(_LevelCodes != null)
        {
            // Clears the references before dropping the array.
            System.Array.Clear(_LevelCodes, 0, _LevelCodes.Length);
            _LevelCodes = null;
        }

        if(LoadedDataRooms != null)
        {
            System.Array.Clear(LoadedDataRooms, 0, LoadedDataRooms.Length);
            LoadedDataRooms = null;
        }
    }

    // -----

    private void CreateRoomsDistribLookup()
    {
        // DataLookup.__MAX_SEVERITY covers severity indices 0-8. The second dimension spans every
        // E_RoomType value up to the highest.
        _RoomsLookup = new List<Room>[DataLookup.__MAX_SEVERITY, (int)TPHelpers.HighestValueInEnum<E_RoomType>() + 1];

        Room    tmpRoom;
        int     sev, roomType;
        for(int i = 0, iMax = _Rooms.GetLength(0);
                i < iMax;
                ++i)
        {
            for(int j = 0, jMax = _Rooms.GetLength(1);
                    j < jMax;
                    ++j)
            {
                tmpRoom = _Rooms[i, j];

                // Skips null cells and rooms whose type has the enum's underlying value 0 or
                // below.
                if(tmpRoom != null && tmpRoom.RoomType > 0)
                {
                    sev = tmpRoom._SeverityAsIndex;
                    roomType = (int)tmpRoom.RoomType;

                    // Buckets are created lazily, so a cell stays null when no room has that
                    // severity and type; readers must check for null.
                    if(_RoomsLookup[sev, roomType] == null)
                        _RoomsLookup[sev, roomType] = new List<Room>();

                    _RoomsLookup[sev, roomType].Add(tmpRoom);
                }
            }
        }

        // -----

        if(_extendedDebug.Logs == true)
            TPDebug.Log("-- RoomsDistribLookup table created", this);
    }

    #region Distribution

    /// <summary>
    /// Depends on _Rooms from LoadLevelData and rebuilds _RoomsLookup first, so it must run after
    /// loading has finished.
    /// </summary>
    public IEnumerator DistributeEntities()
    {
        if(_extendedDebug.Logs == true)
            TPDebug.Log("Distributing Entities throughout the world", this);

        CreateRoomsDistribLookup();
        yield return null;

        List<Room>  roomsMeetingRequirement = new List<Room>();

        int index = -1;
        // With 10 entries, modulo is 3 and loading messages show at indices 0, 3, 6 and 9; Max(1,
        // …) keeps the modulo non-zero when there are fewer than 3 entries.
        int modulo = Mathf.Max(1, DataLookup._entitiesDistribution.Keys.Count / 3);

        foreach(KeyValuePair<string, DataEntityDistribution> entry in DataLookup._entitiesDistribution)
        {
            index++;
            if(index % modulo == 0)
                TPSingleton<Logic>.Get().DisplayNextNewGameLoadingMessage();

            DataEntityDistribution    distrib = entry.Value;

            if(_extendedDebug.Logs == true)
                TPDebug.Log("-- Distributing \"" + entry.Key + "\"", this);

            for(int sev = 0, sevMax = DataLookup.__MAX_SEVERITY;
                    sev < sevMax;
                    ++sev)
            {
                roomsMeetingRequirement.Clear();

                // == We group a list containing all the Rooms meeting the requirement for each severity level

                for(int i = 0,
                        iMax = distrib._AllowedRoomTypes.Count;
                        i < iMax;
                        ++i)
                {
                    // Null buckets mean no room of that type and severity is left, either never
                    // present or already removed as full.
                    List<Room> tmpList = _RoomsLookup[sev, (int)(distrib._AllowedRoomTypes[i])];
                    if(tmpList != null)
                        roomsMeetingRequirement.AddRange(tmpList);
                }

                if(_extendedDebug.Logs == true)
                    TPDebug.Log("---- Severity " + sev + " --> " + roomsMeetingRequirement.Count + " rooms available.", this);

                // == We then pass through every available rooms (no shuffling, the collection should be sufficiently random)

                for(int i = 0,
                        iMax = distrib._AmountPerSeverity[sev];
                        i < iMax;
                        ++i)
                {
                    if(roomsMeetingRequirement.Count == 0)
                    {
                        TPDebug.LogWarning("---- No more rooms available. Consider revising the LD... Aborting the remaining of this part of the distrib.", this);
                        break;
                    }

                    // Picks with replacement: a room that still has free slots can receive the
                    // same entity name several times.
                    int rdmIndex = Random.Range(0, roomsMeetingRequirement.Count);
                    Room tmpRoom = roomsMeetingRequirement[rdmIndex];
                    {
                        // The name is added both to the room's runtime list and to its saved data,
                        // keeping the two in step.
                        tmpRoom._EntitiesOpti.Add(entry.Key);

                        tmpRoom._SavedData.EntitiesNames.Add(entry.Key);
                    }

                    // == We then check if the rooms is full and if it is, remove it from the tables.

                    if(tmpRoom._HasFreeEntitySlot == false)
                    {
                        // The candidate list is a copy built with AddRange, so the full room has
                        // to be removed from both it and the lookup bucket; this keeps later
                        // entries and severities from picking it.
                        roomsMeetingRequirement.RemoveAt(rdmIndex);
                        _RoomsLookup[tmpRoom._SeverityAsIndex, (int)tmpRoom.RoomType].Remove(tmpRoom);

                        if(_extendedDebug.Logs == true)
                            TPDebug.Log("---- " + tmpRoom.name + " has no more free slots, so it's being removed from the lookup tables.", tmpRoom);
                    }
                }

                yield return null;
            }

            yield return null;
        }
    }

    #endregion

    // -----

    public Room GetRoomAtPos(Vector2 pos)
    {
        // Float coordinates are truncated to ints, x as column and y as row, the same layout
        // ParseLevelData uses.
        return _Rooms[(int)pos.x, (int)pos.y];
    }

    // -----

    public bool IsExplorable(Room room)
    {
        int x = (int)room.MapPosition.x;
        int y = (int)room.MapPosition.y;

        int leftX = x - 1;
        int botY  = y - 1;

        int rightX = x + 1;
        int topY   = y + 1;

        // A room is explorable when it is unexplored and at least one of its four side neighbours
        // exists and is explored; each neighbour test checks its bound first, so a room at x = 0
        // skips the left check.
        return (room._IsExplored == false)
                && ((leftX >= 0                     && _Rooms[leftX, y] != null && _Rooms[leftX, y]._IsExplored)
                    || (botY >= 0                   && _Rooms[x, botY] != null  && _Rooms[x, botY]._IsExplored)
                    || (rightX < _Rooms.GetLength(0)&& _Rooms[rightX, y] != null&& _Rooms[rightX, y]._IsExplored)
                    || (topY < _Rooms.GetLength(1)  && _Rooms[x, topY] != null  && _Rooms[x, topY]._IsExplored));

    }

    // == Map Exploration ----

    public List<Room> GetAllExplorableRooms(bool onlyLowestSeverity)
    {
        List<Room> explorable = new List<Room>();

        // ----
        if (onlyLowestSeverity == false)
        {
            for (int i = 0; i < _Rooms.GetLength(0); i++)
            {
                for (int j = 0; j < _Rooms.GetLength(1); j++)
                {
					Room	room = _Rooms[i,j];

                    if(room != null && room._IsExplorable == true)
                    {
                        explorable.Add(room);
                    }
                }
            }
        }
        // ----
        else
        {
            // Starting at the highest severity, rooms at that severity still match through the
            // equality branch.
            int lowestSeverity = DataLookup.__MAX_SEVERITY;

            for (int i = 0; i < _Rooms.GetLength(0); i++)
            {
                for (int j = 0; j < _Rooms.GetLength(1); j++)
                {
					Room	room = _Rooms[i,j];

                    if(room != null)
                    {
                        if(room._IsExplorable == true)
                        {
                            // A lower severity clears the list and restarts it; equal severities
                            // are appended. Explorable severities 3, 1, 1 therefore give [3], then
                            // [1], then [1, 1].
                            if(room.Severity < lowestSeverity)
                            {
                                explorable.Clear();
                                explorable.Add(room);

                                lowestSeverity = room.Severity;
                            }
                            else if(room.Severity == lowestSeverity)
                            {
                                explorable.Add(room);
                            }
                        }
                    }
                }
            }
        }

        return explorable;
    }

    // -----

    public Room GetRandomExplorableRoom(bool onlyLowestSeverity)
    {
        List<Room>  explorable = TPSingleton<LevelData>.Get().GetAllExplorableRooms(onlyLowestSeverity);
        // Returns null when nothing is explorable, so callers must handle a null room.
        if(explorable == null || explorable.Count == 0)
            return null;

        int key = Random.Range(0, explorable.Count);

        return explorable[key];
    }

    // -----

    public int  GetExploredRoomsPercentage()
    {
        int numExplored = 0;
        int numAll = 0;

        for(int i = 0; i < _Rooms.GetLength(0); i++)
        {
            for(int j = 0; j < _Rooms.GetLength(1); j++)
            {
                Room    room = _Rooms[i,j];

                // Error and Unknown rooms count toward neither the total nor the explored count.
                if(room != null && room.RoomType != E_RoomType.Error && room.RoomType != E_RoomType.Unknown)
                {
                    numAll++;

                    if(room._IsExplored == true)
                        numExplored++;
                }
            }
        }

        // -1 signals a grid with no countable rooms and also avoids dividing by zero.
        if(numAll == 0)
            return -1;

        // For example, 1 explored out of 3 gives 33.33, which rounds to 33.
        return Mathf.RoundToInt(((float)numExplored / (float)numAll) * 100.0f);
    }

    // -----

    protected override void DebugInputs()
    {
        base.DebugInputs();
    }

    #region Debug

    public void UnlockAllRooms()
    {
        foreach(Room room in _Rooms)
        {
            if(room != null && room.RoomType != E_RoomType.Error && room.RoomType != E_RoomType.Unknown)
            {
                if(room._IsExplored == false)
                {
                    // Unexplored valid rooms are marked explored by raising ExploredValue to the
                    // amount exploration needs.
                    room.ExploredValue = room._ExplorationNeededValue;
                }
            }
        }
    }

    #endregion

    // --------------------------

    #region Debug

    [System.Serializable]
    public class LevelDataDebug
    {
        public int          SeverityLookupQuery = 0;
        public E_RoomType   RoomTypeLookupQuery;
    }

    #endregion
}
