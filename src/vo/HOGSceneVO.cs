/*
 * Serializable data shapes for a layered scene: the scene's size, name, version, composite
 * reference and layer array, and for each layer its name, source, position, size, type, id,
 * visibility, blend mode and opacity. They are plain public fields with no logic.
 */
using ICSharpCode.SharpZipLib.Zip;
using TMPro;
using UnityEngine;
using Newtonsoft.Json;

namespace vo
{
    [System.Serializable]
    public class HOGSceneVO {
        public int width;
        public int height;
        public string name;
        public string fileVersion;
        public string composite;
        public HogSceneItemVO[] layers;
    }
    
    [System.Serializable]
    public class HogSceneItemVO
    {
        public string name;
        public string source;
        public int x;
        public int y;
        public string type;
        public int width;
        public int height;
        public int layerId;
        public bool visible;
        public string blendMode;
        public float opacity;
    }
}
