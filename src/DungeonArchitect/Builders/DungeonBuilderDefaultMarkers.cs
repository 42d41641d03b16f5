/*
 * Holds, for each dungeon builder type, the marker names that builder uses by default, so callers
 * can look up a builder's markers by its Type. The constructor fills a dictionary once for five
 * builder types. GetDefaultMarkers looks a type up in that dictionary and falls back to an empty
 * array. Each instance builds its own table, and nothing is static or shared.
 */
using System;
using System.Collections.Generic;
using DungeonArchitect.Builders.FloorPlan;
using DungeonArchitect.Builders.Grid;
using DungeonArchitect.Builders.Isaac;
using DungeonArchitect.Builders.SimpleCity;
using DungeonArchitect.Builders.Snap;
using DungeonArchitect.Utils;

namespace DungeonArchitect.Builders
{
    public class DungeonBuilderDefaultMarkers
    {
        /// <summary>
        /// Keyed by the exact builder Type, so a subclass of a registered builder is a different
        /// key and gets no entry.
        /// </summary>
        Dictionary<Type, String[]> DefaultMarkersByBuilder = new Dictionary<Type, string[]>();
        
        public DungeonBuilderDefaultMarkers()
        {
            DefaultMarkersByBuilder.Add(typeof(GridDungeonBuilder),
                new string[]
                {
                    DungeonConstants.ST_GROUND, DungeonConstants.ST_WALL, DungeonConstants.ST_WALLSEPARATOR,
                    DungeonConstants.ST_FENCE, DungeonConstants.ST_FENCESEPARATOR, DungeonConstants.ST_DOOR,
                    DungeonConstants.ST_STAIR, DungeonConstants.ST_STAIR2X, DungeonConstants.ST_WALLHALF,
                    DungeonConstants.ST_WALLHALFSEPARATOR
                }
            );

            DefaultMarkersByBuilder.Add(typeof (SimpleCityDungeonBuilder),
                new string[]
                {
                    SimpleCityDungeonConstants.House, SimpleCityDungeonConstants.House2X,
                    SimpleCityDungeonConstants.Park, SimpleCityDungeonConstants.Road_X,
                    SimpleCityDungeonConstants.Road_T, SimpleCityDungeonConstants.Road_Corner,
                    SimpleCityDungeonConstants.Road_S, SimpleCityDungeonConstants.Road,
                    SimpleCityDungeonConstants.WallMarkerName, SimpleCityDungeonConstants.DoorMarkerName,
                    SimpleCityDungeonConstants.GroundMarkerName, SimpleCityDungeonConstants.CornerTowerMarkerName,
                    SimpleCityDungeonConstants.WallPaddingMarkerName
                }
            );

            DefaultMarkersByBuilder.Add(typeof (FloorPlanBuilder),
                new string[]
                {
                    FloorPlanMarkers.MARKER_GROUND, FloorPlanMarkers.MARKER_CEILING,
                    FloorPlanMarkers.MARKER_WALL, FloorPlanMarkers.MARKER_DOOR,
                    FloorPlanMarkers.MARKER_BUILDING_WALL
                }
            );

            // The Isaac builder reuses three of the grid builder's marker names instead of
            // defining its own.
            DefaultMarkersByBuilder.Add(typeof (IsaacDungeonBuilder),
                new string[]
                {
                    DungeonConstants.ST_GROUND, DungeonConstants.ST_WALL, DungeonConstants.ST_DOOR
                }
            );

            // Registered with an empty list so the lookup succeeds and yields zero markers, which
            // is the same result an unregistered type gets.
            DefaultMarkersByBuilder.Add(typeof (SnapBuilder),
                new string[]
                {
                }
            );
        }

        /// <summary>
        /// Returns the stored array itself, not a copy, so a caller that writes into it changes
        /// what later calls return for that builder.
        /// </summary>
        public String[] GetDefaultMarkers(Type builderClass)
        {
            if (!DefaultMarkersByBuilder.ContainsKey(builderClass))
            {
                return new String[0];
            }
            return DefaultMarkersByBuilder[builderClass];
        }
    }
}
