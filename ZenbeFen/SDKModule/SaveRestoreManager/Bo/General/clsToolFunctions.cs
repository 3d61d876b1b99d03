/*
 * Splits a string at a separator: NextString(ref "a; b;c", ";") returns "a" and leaves "b;c"; with
 * no separator it returns the whole trimmed text and leaves "".
 */
using System;
namespace ZenbeFen.SDKModule.SaveRestoreManager.Bo.General
{
	internal class clsToolFunctions
	{              		
    internal static string NextString(ref string txt, string sign)
    {
      int pos;
      string rc = "";
              
      pos = txt.IndexOf(sign);
            
      if (pos >= 0)
      {
        rc = txt.Substring(0, pos);
        txt = txt.Substring(pos + sign.Length);
      }
      else
      {
        rc = txt;
        txt = "";
      }
            
      txt = txt.Trim();

      return rc.Trim();
    }    
  }
}
