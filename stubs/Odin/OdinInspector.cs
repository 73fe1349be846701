// Stand-in for Odin Inspector's attributes: [Button] marks the inspector buttons that the player's `call` may run.
using System;

namespace Sirenix.OdinInspector
{
    public enum ButtonSizes { Small, Medium, Large }

    [AttributeUsage(AttributeTargets.Method)]
    public class ButtonAttribute : Attribute
    {
        public string Name;
        public ButtonSizes Size;
        public ButtonAttribute() { }
        public ButtonAttribute(ButtonSizes size) { Size = size; }
        public ButtonAttribute(string name, ButtonSizes size) { Name = name; Size = size; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ButtonGroupAttribute : Attribute { }
}
