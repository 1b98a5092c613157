using System;
using UnityEngine;

public static class GuiExtensions
{
    /// <summary>
    /// Calls the given actions between BeginHorizontal and EndHorizontal, so the controls they draw
    /// are laid out in one row.
    /// </summary>
    public static Action<Action> Horizontal = delegate(Action horizontalBlockActions)
    {
        GUILayout.BeginHorizontal(new GUILayoutOption[0]);
        horizontalBlockActions();
        GUILayout.EndHorizontal();
    };

    public static Action<GUIStyle, Action> Vertical = delegate(GUIStyle blockStyle, Action verticalBlockActions)
    {
        // A null style uses the overload without a style; any other style is passed to the
        // vertical group.
        if (blockStyle == null)
        {
            GUILayout.BeginVertical(new GUILayoutOption[0]);
        }
        else
        {
            GUILayout.BeginVertical(blockStyle, new GUILayoutOption[0]);
        }
        verticalBlockActions();
        GUILayout.EndVertical();
    };
}
