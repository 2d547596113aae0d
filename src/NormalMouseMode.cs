/*
 * Default mode that only edge-scrolls the camera and hides the shared preview line on exit.
 */
using UnityEngine;

internal class NormalMouseMode : MouseMode
{
    public NormalMouseMode()
    {
    }

    public override void MouseHandler()
    {
        if (CheckScroll())
        {
            return;
        }
    }

    public override void ExitMode()
    {
        RendererOff();
    }
}
