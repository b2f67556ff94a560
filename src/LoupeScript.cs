/*
 * Moves a loupe canvas and keeps a scaled image's pivot at the loupe's position relative to that
 * image's size. In manual mode, OnPointerDown arms dragging, and each frame the single touch delta
 * moves the loupe. That delta is taken into world space, divided by SignPictureScale.x and
 * rescaled from screen pixels to canvas units. Dragging stops when no single touch is found. In
 * auto mode the loupe wanders inside CoordsBl–CoordsTr at MoveSpeed units per second: X bounces
 * between the edges, and Y starts toward a random target, then runs between the edges.
 */
using System;
using Assets.Scripts;
using UnityEngine;

public class LoupeScript : MonoBehaviour
{
    public Canvas CanvasLoupe;
    public Canvas CanvasScaledImage;

    /// <summary>
    /// Bottom-left and top-right bounds for auto movement in anchored coordinates; equal corners
    /// disable auto movement.
    /// </summary>
    public Vector2 CoordsBl;
    public Vector2 CoordsTr;

    public float MoveSpeed;

    /// <summary>
    /// Canvas size for portrait orientation; width and height are swapped when the screen is
    /// landscape.
    /// </summary>
    public int ScreenWidth;
    public int ScreenHeight;

    private float _targetX = 0;
    private float _targetY = 0;

    public bool IsAutoMove = true;

    /// <summary>
    /// Set by OnPointerDown and cleared when a frame finds no single touch; manual mode does
    /// nothing while it is false.
    /// </summary>
    private bool isMove;

    /// <summary>
    /// Makes the random start target be picked only once, on the first auto-move frame with
    /// distinct bounds.
    /// </summary>
    private bool isFirstFrame = true;

    private Vector3? underFieldMoveVector;

    public Vector3 SignPictureScale;

    void Start()
    {
    }

    private void Update()
    {
        // x and y are read up front, so any path that does not move the loupe writes its current
        // position back unchanged.
        var x = CanvasLoupe.GetComponent<RectTransform>().anchoredPosition.x;
        var y = CanvasLoupe.GetComponent<RectTransform>().anchoredPosition.y;

        if (!IsAutoMove)
        {
            if (!isMove)
            {
                return;
            }

            var touch = TouchManager.GetOneTouch();

            if (!touch.HasValue)
            {
                isMove = false;
                return;
            }

            var deltaX = touch.Value.deltaPosition.x;
            var deltaY = touch.Value.deltaPosition.y;

            // The difference between the transformed delta and the transformed origin turns the
            // touch delta into a world-space offset.
            var pos0 = CanvasLoupe.transform.TransformPoint(Vector3.zero);
            var pos1 = CanvasLoupe.transform.TransformPoint(new Vector3(deltaX, deltaY, 0));

            pos1 = (pos1 - pos0)/SignPictureScale.x;

            var isScreenHorizontal = Screen.orientation == ScreenOrientation.LandscapeLeft ||
                                            Screen.orientation == ScreenOrientation.LandscapeRight;

            var screenWidth = isScreenHorizontal ? Screen.height : Screen.width;
            var screenHeight = isScreenHorizontal ? Screen.width : Screen.height;

            var canvasWidth = isScreenHorizontal ? ScreenHeight : ScreenWidth;
            var canvasHeight = isScreenHorizontal ? ScreenWidth : ScreenHeight;


            // Converts screen pixels to canvas units; a canvas width of 1080 on a 540-pixel-wide
            // screen doubles the horizontal delta.
            pos1.x = (float) (pos1.x*(Convert.ToDouble(canvasWidth)/Convert.ToDouble(Screen.width)));
            pos1.y = (float) (pos1.y*(Convert.ToDouble(canvasHeight)/Convert.ToDouble(Screen.height)));
            pos1.z = 0;

            var res = pos1 + pos0;

            CanvasLoupe.GetComponent<RectTransform>().position = res;

            // The move was set through world position, so the anchored coordinates are re-read to
            // keep the drag through the final write and pivot update.
            x = CanvasLoupe.GetComponent<RectTransform>().anchoredPosition.x;
            y = CanvasLoupe.GetComponent<RectTransform>().anchoredPosition.y;
        }
        else
        {
            RectTransform rectLoupe = CanvasLoupe.GetComponent<RectTransform>();
            RectTransform rectScaledImage = CanvasScaledImage.GetComponent<RectTransform>();


            // A loupe outside the bounds on an axis heads for the middle of that axis; on the
            // first frame GetTargetCoords then overrides this.
            if (x < CoordsBl.x || x > CoordsTr.x)
            {
                _targetX = (CoordsTr.x + CoordsBl.x)/2;
            }

            if (y < CoordsBl.y || y > CoordsTr.y)
            {
                _targetY = (CoordsTr.y + CoordsBl.y)/2;
            }


            if (CoordsTr != CoordsBl)
            {
                if (isFirstFrame)
                {
                    GetTargetCoords();
                    isFirstFrame = false;
                }

                // Rounded comparison lets the loupe count as arrived. Each frame it steps by
                // deltaTime*MoveSpeed and is clamped so it never overshoots; MoveSpeed 100 at
                // deltaTime 0.02 moves it 2 units.
                if (Math.Round(x) != Math.Round(_targetX))
                {
                    if (Math.Round(x) < Math.Round(_targetX))
                    {
                        x += Time.deltaTime*MoveSpeed;
                        if (x > _targetX)
                        {
                            x = _targetX;
                        }
                    }
                    else if (Math.Round(x) > Math.Round(_targetX))
                    {
                        x -= Time.deltaTime*MoveSpeed;

                        if (x < _targetX)
                        {
                            x = _targetX;
                        }
                    }
                }
                else if (Math.Round(CoordsBl.x) == Math.Round(_targetX))
                {
                    _targetX = CoordsTr.x;
                }
                else
                {
                    _targetX = CoordsBl.x;
                }

                if (Math.Round(y) != Math.Round(_targetY))
                {
                    if (Math.Round(y) < Math.Round(_targetY))
                    {
                        y += Time.deltaTime*MoveSpeed;
                        if (y > _targetY)
                        {
                            y = _targetY;
                        }
                    }
                    else if (Math.Round(y) > Math.Round(_targetY))
                    {
                        y -= Time.deltaTime*MoveSpeed;

                        if (y < _targetY)
                        {
                            y = _targetY;
                        }
                    }
                }
                else if (Math.Round(CoordsBl.y) == Math.Round(y))
                {
                    _targetY = CoordsTr.y;
                }
                else
                {
                    _targetY = CoordsBl.y;
                }
            }
        }

        CanvasLoupe.GetComponent<RectTransform>().anchoredPosition = new Vector3(x, y);
        
        var width = CanvasScaledImage.GetComponent<RectTransform>().rect.width;
        var height = CanvasScaledImage.GetComponent<RectTransform>().rect.height;

        // Normalizes the loupe position by the image size; x 300 on a 1200-wide image gives pivot
        // x 0.25.
        var pividotVector = new Vector2(x / width, y / height);

        CanvasScaledImage.GetComponent<RectTransform>().pivot = pividotVector;
    }
    
    /// <summary>
    /// Only arms dragging when auto movement is off.
    /// </summary>
    public void OnPointerDown()
    {
        if (IsAutoMove)
        {
            return;
        }

        isMove = true;
    }

    public void OnPointerExit()
    {
        if (IsAutoMove)
        {
            return;
        }
    }

    /// <summary>
    /// Range(1, 100)/100 gives 0.01 to 1. Math.Round turns that into 0, which picks the left edge,
    /// or 1, which picks the right edge. The Y target is a random value within the vertical bounds.
    /// </summary>
    private void GetTargetCoords()
    {
        var result = UnityEngine.Random.Range(1f, 100f) / 100;
        var intRes = (int)Math.Round(result);

        if (intRes == 0)
        {
            _targetX = CoordsBl.x;
        }
        else
        {
            _targetX = CoordsTr.x;
        }

        result = UnityEngine.Random.Range(CoordsBl.y, CoordsTr.y);

        _targetY = result;
    }

    /// <summary>
    /// Places the loupe at the center of the bounds and updates the pivot the same way Update does;
    /// the movement targets are left as they are.
    /// </summary>
    internal void CenterLoupe()
    {
        var x = (CoordsTr.x + CoordsBl.x) / 2;
        var y = (CoordsTr.y + CoordsBl.y) / 2;

        CanvasLoupe.GetComponent<RectTransform>().anchoredPosition = new Vector3(x, y);

        var width = CanvasScaledImage.GetComponent<RectTransform>().rect.width;
        var height = CanvasScaledImage.GetComponent<RectTransform>().rect.height;

        var pividotVector = new Vector2(x / width, y / height);

        CanvasScaledImage.GetComponent<RectTransform>().pivot = pividotVector;
    }
}
