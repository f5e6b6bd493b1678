#region using directives

using System;

#endregion

namespace ANT_Managed_Library
{
   #region Excpetions

   /// <summary>
   /// An ANT exception type.  You can filter for it in Visual Studio 2005's exception handling dialog.
   /// Simply CTRL+ALT+E, click Add and type "ANT".  At that point, each type of exception can be configured seperately.
   /// </summary>
   [Serializable]
   public class ANT_Exception : System.Exception
   {
      public ANT_Exception(String exceptionDetail) : base("ANTLibrary Exception: " + exceptionDetail)
      { }

      public ANT_Exception(String exceptionDetail, Exception innerException) : base("ANTLibrary Exception: " + exceptionDetail, innerException)
      { }

      /// <summary>
      /// Keeps only the message, which already carries the prefix, so it is not added twice. The
      /// inner exception is not carried over.
      /// </summary>
      public ANT_Exception(ANT_Exception aex) : base(aex.Message)
      { }
   }
   #endregion

}
