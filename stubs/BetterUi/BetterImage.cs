// Stand-in for BetterUi's BetterImage: an Image that keeps each material property value by index.
using System.Collections.Generic;
using UnityEngine.UI;

namespace TheraBytes.BetterUi
{
    public class BetterImage : Image
    {
        readonly Dictionary<int, float> materialProperties = new Dictionary<int, float>();
        public void SetMaterialProperty(int propertyIndex, float value) => materialProperties[propertyIndex] = value;
    }
}
