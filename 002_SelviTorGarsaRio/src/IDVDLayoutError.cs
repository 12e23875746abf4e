/*
 * Reports a DVD layout failure as a message and a code. A zero or default code means
 * dvdNoVideoIFO, not success; success is dvdNoError, which is 9.
 */
namespace SelviTor.GarsaRio
{
	/// <summary>
	/// Summary description for IDVDLayoutError.
	/// </summary>
	public interface IDVDLayoutError
	{
		string GetErrorMsg();
		eDVDLayoutErrorCode GetDVDLayoutErrorCode();
		
		public enum eDVDLayoutErrorCode : int
		{
			dvdNoError       = 9, 

			dvdBadVTSVOB     = 8, 

			dvdBadVTSXXBUP   = 7, 
			dvdNoVTSXXBUP    = 6, 

			dvdBadVTSXXIFO   = 5, 
			dvdNoVTSXXIFO    = 4, 

			dvdBadVideoBUP   = 3, 
			dvdNoVideoBUP    = 2, 

			dvdBadVideoIFO   = 1, 
			dvdNoVideoIFO    = 0, 
		}
	}
}
