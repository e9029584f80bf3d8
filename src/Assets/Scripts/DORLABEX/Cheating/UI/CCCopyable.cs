/*
 * Produces clipboard text from UI controls. CCSimpleCopyable reads the value of whichever
 * supported control sits on its own GameObject, and the color and vector variants join the text of
 * their child copyables with ", ". CopyToClipboard on any of them writes that text to the system
 * copy buffer.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace DORLABEX.Cheating
{

public abstract class CCCopyable : MonoBehaviour
{
    public abstract string GetText();

    public void CopyToClipboard()
    {
        GUIUtility.systemCopyBuffer = GetText();
    }
}

public class CCColorCopyable : CCCopyable
{
    public CCCopyable rComponent;
    public CCCopyable gComponent;
    public CCCopyable bComponent;
    public CCCopyable aComponent;

    public override string GetText()
    {
        try
        {
            // Any exception, such as one from an unassigned component, is caught and its message
            // becomes the copied text instead.
            return rComponent.GetText() + ", " + 
                   gComponent.GetText() + ", " + 
                   bComponent.GetText() + ", " +
                   aComponent.GetText();
        }
        catch (System.Exception e)
        {
            return e.Message;
        }
    }
}


public class CCSimpleCopyable : CCCopyable
{
    public override string GetText()
    {
        return GetText_();
    }

    protected string GetText_()
    {
        // Components are tried in a fixed order and the first one found wins, so a GameObject
        // carrying both a Text and an InputField yields the Text's string.
        var text = GetComponent<UnityEngine.UI.Text>();
        if (null != text)
        {
            return text.text;
        }

        var inputField = GetComponent<InputField>();
        if (null != inputField)
        {
            return inputField.text;
        }

        var meshPro = GetComponent<TextMeshProUGUI>();
        if (null != meshPro)
        {
            return meshPro.text;
        }

        var meshPro3D = GetComponent<TextMeshPro>();
        if (null != meshPro3D)
        {
            return meshPro3D.text;
        }

        var toggle = GetComponent<Toggle>();
        if (null != toggle)
        {
            return toggle.isOn.ToString();
        }

        var dropdown = GetComponent<Dropdown>();
        
        if (null != dropdown)
        {
            var itemIndex = dropdown.value;
            // The dropdown's current index selects the visible caption, not any value bound to it.
            return dropdown.options[itemIndex].text;
        }
        
        var slider = GetComponent<Slider>();

        if (null != slider)
        {
            return slider.value.ToString();
        }
        
        // With none of the listed controls present, the text is null.
        return null;
    }
}

public class CCVector3Copyable : CCCopyable
{
    public CCCopyable xComponent;
    public CCCopyable yComponent;
    public CCCopyable zComponent;

    public override string GetText()
    {
        try
        {
            return xComponent.GetText() + ", " + yComponent.GetText() + ", " + zComponent.GetText();
        }
        catch (System.Exception e)
        {
            return e.Message;
        }
    }
}

}
