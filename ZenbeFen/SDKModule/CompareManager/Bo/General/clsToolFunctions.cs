/*
 * Holds a helper that splits delimited text one token at a time.
 */
using System;

namespace ZenbeFen.SDKModule.CompareManager.Bo.General
{
	/// <summary>
	/// Summary description for clsToolFunctions.
	/// </summary>
	internal class clsToolFunctions
	{    
    /// <summary>
    /// Returns the trimmed text before the first sign and leaves the trimmed rest in txt, or, when
    /// there is no sign, returns everything and empties txt. For example, "a | b|c" with "|"
    /// returns "a" and leaves "b|c".
    /// </summary>
    internal static string NextString(ref string txt, string sign)
    {
      int index;
      string text="";
      index=txt.IndexOf(sign);
      if(index>=0) 
      {
        text=txt.Substring(0,index);
        txt=txt.Substring(index+sign.Length);
      }
      else 
      {
        text=txt;
        txt="";
      }
      txt=txt.Trim();
      return text.Trim();

    }

		public clsToolFunctions()
		{
		}
	}
}
