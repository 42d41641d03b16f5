// Stand-in for the DungeonArchitect plug-in: the builder types and marker names that src/DungeonArchitect names.
namespace DungeonArchitect
{
    /// <summary>Marker names of the grid builder (a theme matches markers by these names).</summary>
    public static class DungeonConstants
    {
        public const string ST_GROUND = "Ground";
        public const string ST_WALL = "Wall";
        public const string ST_WALLSEPARATOR = "WallSeparator";
        public const string ST_FENCE = "Fence";
        public const string ST_FENCESEPARATOR = "FenceSeparator";
        public const string ST_DOOR = "Door";
        public const string ST_STAIR = "Stair";
        public const string ST_STAIR2X = "Stair2X";
        public const string ST_WALLHALF = "WallHalf";
        public const string ST_WALLHALFSEPARATOR = "WallHalfSeparator";
    }
}

namespace DungeonArchitect.Utils
{
    // A namespace with no type does not reach another assembly, so this holder keeps `using DungeonArchitect.Utils;` valid.
    internal static class NamespaceHolder { }
}

namespace DungeonArchitect.Builders.Grid
{
    public static class GridDungeonBuilder { }
}

namespace DungeonArchitect.Builders.SimpleCity
{
    public static class SimpleCityDungeonBuilder { }

    /// <summary>Marker names of the city builder.</summary>
    public static class SimpleCityDungeonConstants
    {
        public const string House = "House";
        public const string House2X = "House2X";
        public const string Park = "Park";
        public const string Road_X = "Road_X";
        public const string Road_T = "Road_T";
        public const string Road_Corner = "Road_Corner";
        public const string Road_S = "Road_S";
        public const string Road = "Road";
        public const string WallMarkerName = "Wall";
        public const string DoorMarkerName = "Door";
        public const string GroundMarkerName = "Ground";
        public const string CornerTowerMarkerName = "CornerTower";
        public const string WallPaddingMarkerName = "WallPadding";
    }
}

namespace DungeonArchitect.Builders.FloorPlan
{
    public static class FloorPlanBuilder { }
}

namespace DungeonArchitect.Builders.Isaac
{
    public static class IsaacDungeonBuilder { }
}

namespace DungeonArchitect.Builders.Snap
{
    public static class SnapBuilder { }
}
