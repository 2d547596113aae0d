/*
 * Base class for the mouse modes, giving them shared edge scrolling and a reset of the line
 * renderer they all draw their previews on.
 */
using UnityEngine;

internal abstract class MouseMode
{
    protected MouseMode() { }

    /// <summary>
    /// Moves the camera toward every screen edge the cursor is within mouseScrollOffset pixels of,
    /// so in a corner two moves run in one call. It returns true if any move ran, and the shown
    /// modes then skip their clicks for that frame. With an offset of 10 on a 1920-wide screen, x =
    /// 1915 scrolls right.
    /// </summary>
    public bool CheckScroll()
    {
        bool ret = false;

        int offset = MouseController.Instance.mouseScrollOffset;

        if (Input.mousePosition.x < offset)
        {
            CameraController.Instance.MoveLeft();
            ret = true;
        }
        if (Input.mousePosition.y < offset)
        {
            CameraController.Instance.MoveDown();
            ret = true;
        }
        if (Input.mousePosition.x > Screen.width - offset)
        {
            CameraController.Instance.MoveRight();
            ret = true;
        }
        if (Input.mousePosition.y > Screen.height - offset)
        {
            CameraController.Instance.MoveUp();
            ret = true;
        }

        return ret;
    }

    public abstract void MouseHandler();

    public abstract void ExitMode();

    protected void RendererOff()
    {
        MouseController.Instance.LineRenderer.positionCount = 0;
        MouseController.Instance.LineRenderer.material.color = Color.red;
        MouseController.Instance.LineRenderer.SetPositions(new Vector3[] { });
        MouseController.Instance.LineRenderer.enabled = false;
        MouseController.Instance.LineRenderer.startWidth = MouseController.Instance.LineRenderer.endWidth = 0.1f;
    }
}
