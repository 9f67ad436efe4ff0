/*
 * Gives scripts height, steepness and normal queries on a Unity Terrain, plus height edits through
 * a full-heightmap array cached in _cache. Each edit pushes the whole array back to the terrain.
 */
using TeldeVik.Scripting.Scene;
using TeldeVik.Scripting.Types;
using UnityEngine;

// ReSharper disable ConvertPropertyToExpressionBody

namespace TeldeVik.Scripting.Components {
    // Component: STerrain
    public class STerrain {
        private Terrain _target;
        
        /// <summary>
        /// Filled from the terrain on first GetHeights or SetHeight, or replaced by SetHeights;
        /// indexed [y, x]. GetHeights hands out this same array, so changes to it are included in
        /// the next SetHeight push.
        /// </summary>
        private float[,] _cache;

        internal STerrain(Terrain target) {
            this._target = target;
        }

        public bool Enabled {
            get => _target.enabled;
            set => _target.enabled = value;
        }

        public float GetHeight(float x, float y) => _target.terrainData.GetInterpolatedHeight(x, y);

        public float GetSteepness(float x, float y) => _target.terrainData.GetSteepness(x, y);

        public float[,] GetHeights() {
            if (_cache == null) {
                _cache = _target.terrainData.GetHeights(0, 0, _target.terrainData.heightmapWidth, _target.terrainData.heightmapHeight);
            }
            return _cache;
        }

        public void SetHeights(float[,] data) {
            _cache = data;
            _target.terrainData.SetHeights(0, 0, data);
        }

        public void SetHeight(int x, int y, float value) {
            if (_cache == null) {
                _cache = _target.terrainData.GetHeights(0, 0, _target.terrainData.heightmapWidth, _target.terrainData.heightmapHeight);
            }
            _cache[y, x] = value;
            _target.terrainData.SetHeights(0, 0, _cache);
        }

        public SVector GetNormal(float x, float y) => new SVector(_target.terrainData.GetInterpolatedNormal(x, y));

        public SVector GetSlope(float x, float y) {
            var v = GetNormal(x, y);
            // Replaces Z so the vector becomes perpendicular to the normal: for (0, 0.6, 0.8), Z =
            // 0.36 / -0.8 = -0.45, and (0, 0.6, -0.45) normalises to (0, 0.8, -0.6).
            v.Z = (v.X * v.X + v.Y * v.Y) / (-1.0f * v.Z);
            return v.Normalised;
        }

        public SVector GetContour(float x, float y) {
            var slp = GetSlope(x, y);
            // Turns the slope a quarter turn in the XY plane and drops Z: slope (0, 0.8, -0.6)
            // gives (-0.8, 0, 0).
            return new SVector(-slp.Y, slp.X, 0.0f);
        }
    }
}
