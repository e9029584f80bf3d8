/*
 * Declares two marker attributes with no data; ViewScriptBase is tagged with ViewScript and
 * SceneScriptBase with SceneScript.
 */
using System;

namespace DORLABEX.View.Attributes
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class ViewScriptAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class SceneScriptAttribute : Attribute
    {
    }
}
