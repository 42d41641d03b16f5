/*
 * Holds the five floor-plan marker names as read-only strings, and the default-marker table lists
 * all five for FloorPlanBuilder.
 */
namespace DungeonArchitect.Builders.FloorPlan
{
    public class FloorPlanMarkers
    {
        public static readonly string MARKER_GROUND = "Ground";
        public static readonly string MARKER_CEILING = "Ceiling";
        public static readonly string MARKER_WALL = "Wall";
        public static readonly string MARKER_DOOR = "Door";
        public static readonly string MARKER_BUILDING_WALL = "BuildingWall";
    }
}
