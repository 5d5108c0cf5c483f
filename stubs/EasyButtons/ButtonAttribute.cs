// Stand-in for EasyButtons' [Button] attribute, which only draws an editor button for a method;
// it does nothing at run time. (ButtonMode and ButtonSpacing live in src/EasyButtons.)
using System;

namespace EasyButtons
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ButtonAttribute : Attribute
    {
    }
}
