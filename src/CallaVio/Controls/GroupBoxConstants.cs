/*
 * Holds fixed integer values for group boxes: a sweep angle and minimum control size.
 */
using System;

namespace CallaVio.Controls
{
    public class GroupBoxConstants
    {
        public const Int32 SweepAngle = 90;
        public const Int32 MinControlHeight = 32;
        public const Int32 MinControlWidth = 96;
    }
}
