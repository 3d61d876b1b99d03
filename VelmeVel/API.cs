/*
 * Declares the Win32 SystemParametersInfo call and the structures it fills with the nonclient
 * metrics. A caller sets cbSize, passes SPI_GETNONCLIENTMETRICS as the action, and gets back the
 * border, scroll bar, caption and menu sizes along with the caption, menu, status and message
 * fonts.
 */
using System;
using System.Runtime.InteropServices;

namespace VelmeVel
{
    /// <summary>
    /// Windows API calls used by the controls.
    /// </summary>
    public class API
    {
        public const int SPI_GETNONCLIENTMETRICS = 0x29;

        /// <summary>
        /// Sequential layout and CharSet.Auto make the fields match the native LOGFONT, with a
        /// wide-character face name on Unicode Windows.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct LOGFONT
        {
            public int lfHeight;
            public int lfWidth;
            public int lfEscapement;
            public int lfOrientation;
            public int lfWeight;
            public byte lfItalic;
            public byte lfUnderline;
            public byte lfStrikeOut;
            public byte lfCharSet;
            public byte lfOutPrecision;
            public byte lfClipPrecision;
            public byte lfQuality;
            public byte lfPitchAndFamily;
            /// <summary>
            /// The face name is marshalled inline as a fixed buffer of 32 characters, which is the
            /// size of the native array.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string lfFaceName;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct NONCLIENTMETRICS
        {
            /// <summary>
            /// Before the call this must be set to the marshalled size of the structure, or Windows
            /// refuses to fill it.
            /// </summary>
            public int cbSize;
            public int iBorderWidth;
            public int iScrollWidth;
            public int iScrollHeight;
            public int iCaptionWidth;
            public int iCaptionHeight;
            public LOGFONT lfCaptionFont;
            public int iSmCaptionWidth;
            public int iSmCaptionHeight;
            public LOGFONT lfSmCaptionFont;
            public int iMenuWidth;
            public int iMenuHeight;
            public LOGFONT lfMenuFont;
            public LOGFONT lfStatusFont;
            public LOGFONT lfMessageFont;
        }

        /// <summary>
        /// Returns false when Windows could not fill pvParam.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern bool SystemParametersInfo(int uiAction, int uiParam, ref NONCLIENTMETRICS pvParam, int fWinIni);
    }
}
