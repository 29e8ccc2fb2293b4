/*
 * Drag state that the tree items, map icons and layouts keep between their mouse handlers: the
 * press origin, whether the button is down and a drag is running, the floating window that follows
 * the cursor and the data being dragged.
 */
using System;
using System.Windows;

namespace CALRIVEX.control.GUI.LPanel
{
    public class DragStart
    {
        public Point origin;
        public bool isButtonDown;
        public bool isDragging;
        public TransparentWindow draggingWindow;
        public object dragData;

        /// <summary>
        /// True once the cursor has moved from the press by the system's minimum drag distance on
        /// either axis.
        /// </summary>
        public bool CheckDistance(Point current, Point start)
        {
            return Math.Abs(current.X - start.X) >= SystemParameters.MinimumHorizontalDragDistance
                || Math.Abs(current.Y - start.Y) >= SystemParameters.MinimumVerticalDragDistance;
        }
    }
}
