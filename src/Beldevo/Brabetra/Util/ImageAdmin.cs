/*
 * Static helpers that load an image file through System.Drawing, scale it to an exact size or keep
 * its aspect ratio from a target width, height or proportion, and save the result as JPEG. Each
 * method releases both bitmaps in its finally block and passes any exception on to the caller.
 */
using System;

namespace Beldevo.Brabetra.Util
{
	/// <summary>
	/// ImageProc 的摘要说明。
	/// </summary>
	public class ImageProc
	{
		public ImageProc()
		{
		}

		/// <summary>
		/// 指定长宽的缩图
		/// </summary>
		/// <param name="strOldPic">原始图片</param>
		/// <param name="strNewPic">新缩略图图片</param>
		/// <param name="intWidth">目标图片的 Width</param>
		/// <param name="intHeight">目标图片的 Height </param>
		public static void SmallPic(string strOldPic, string strNewPic,
			int intWidth, int intHeight)
		{
			System.Drawing.Bitmap objPic = null, objNewPic = null;
			try
			{
                             objPic = new System.Drawing.Bitmap(strOldPic);
				// This Bitmap constructor stretches the whole source to exactly intWidth by
				// intHeight, so the aspect ratio changes unless the caller keeps it.
				objNewPic = new System.Drawing.Bitmap(objPic, intWidth, intHeight);
				objNewPic.Save(strNewPic, System.Drawing.Imaging.ImageFormat.Jpeg);
				
			}
			catch (Exception ex)   
			{
				throw ex;
			}
			finally 
			{
				// Runs on success and on failure, so the file handle held by the source bitmap is
				// released either way.
				if (objNewPic != null) objNewPic.Dispose();
				if (objPic != null) objPic.Dispose();
				objPic = null;
				objNewPic = null;

			}

			
		}

		/// <summary>
		/// 指定宽度，按比例放缩
		/// </summary>
		/// <param name="strOldPic"></param>
		/// <param name="strNewPic"></param>
		/// <param name="intWidth"></param>
		public static void SmallPicFitWidth(string strOldPic, string strNewPic, int intWidth)
		{
			System.Drawing.Bitmap objPic = null, objNewPic = null;
			try
			{
				objPic = new System.Drawing.Bitmap(strOldPic);
				// Multiplying before dividing keeps integer precision; a 1000 x 750 source at
				// width 200 gives 200 * 750 / 1000 = 150, with any fraction truncated.
				int intLong = intWidth * objPic.Height / objPic.Width;
				objNewPic = new System.Drawing.Bitmap(objPic, intWidth, intLong);
				objNewPic.Save(strNewPic, System.Drawing.Imaging.ImageFormat.Jpeg);		
			}
			catch (Exception ex)   
			{
				throw ex;
			}
			finally 
			{
				if (objNewPic != null) objNewPic.Dispose();
				if (objPic != null) objPic.Dispose();
				objPic = null;
				objNewPic = null;

			}
		}

		/// <summary>
		/// 指定新图片/老图片的宽度百分比，按比例放缩
		/// </summary>
		/// <param name="strOldPic"></param>
		/// <param name="strNewPic"></param>
		/// <param name="proportion">新图片/老图片的宽度百分比</param>
		public static void SmallPicFitWidth(string strOldPic, string strNewPic, float proportion)
		{
			System.Drawing.Bitmap objPic = null, objNewPic = null;
			try
			{
				objPic = new System.Drawing.Bitmap(strOldPic);
				// The proportion scales the width first, then the height follows the source ratio:
				// 0.5 on 1000 x 750 gives width 500 and height 500 * 750 / 1000 = 375.
				int intWidth = (int)((objPic.Width)*proportion);
				int intLong = intWidth * objPic.Height / objPic.Width;
				objNewPic = new System.Drawing.Bitmap(objPic, intWidth, intLong);
				objNewPic.Save(strNewPic, System.Drawing.Imaging.ImageFormat.Jpeg);		
			}
			catch (Exception ex)   
			{
				throw ex;
			}
			finally 
			{
				if (objNewPic != null) objNewPic.Dispose();
				if (objPic != null) objPic.Dispose();
				objPic = null;
				objNewPic = null;

			}
		}

		/// <summary>
		/// 指定高度，按比例放缩
		/// </summary>
		/// <param name="strOldPic"></param>
		/// <param name="strNewPic"></param>
		/// <param name="intHeight">目标高度</param>
		public static void SmallPicFitHeight(string strOldPic, string strNewPic, int intHeight)
		{
			System.Drawing.Bitmap objPic = null, objNewPic = null;
			try
			{
				objPic = new System.Drawing.Bitmap(strOldPic);
				// Width follows the source ratio: height 300 on a 1000 x 750 source gives 300 *
				// 1000 / 750 = 400.
				int intWidth = intHeight * objPic.Width / objPic.Height;
				objNewPic = new System.Drawing.Bitmap(objPic, intWidth, intHeight);
				objNewPic.Save(strNewPic, System.Drawing.Imaging.ImageFormat.Jpeg);		
			}
			catch (Exception ex)   
			{
				throw ex;
			}
			finally 
			{
				if (objNewPic != null) objNewPic.Dispose();
				if (objPic != null) objPic.Dispose();
				objPic = null;
				objNewPic = null;

			}
		}

		/// <summary>
		/// 指定新图片/老图片的高度百分比，按比例放缩
		/// </summary>
		/// <param name="strOldPic"></param>
		/// <param name="strNewPic"></param>
		/// <param name="proportion">新图片/老图片的高度百分比</param>
		public static void SmallPicFitHeight(string strOldPic, string strNewPic, float proportion)
		{
			System.Drawing.Bitmap objPic = null, objNewPic = null;
			try
			{
				objPic = new System.Drawing.Bitmap(strOldPic);
				// Example: proportion 0.1 on 1000 x 750 gives height 75 and width 75 * 1000 / 750
				// = 100; a proportion small enough to give 0 makes the Bitmap constructor throw.
				int intHeight = (int)((objPic.Height)*proportion);
				int intWidth = intHeight * objPic.Width / objPic.Height;
				objNewPic = new System.Drawing.Bitmap(objPic, intWidth, intHeight);
				objNewPic.Save(strNewPic, System.Drawing.Imaging.ImageFormat.Jpeg);		
			}
			catch (Exception ex)   
			{
				throw ex;
			}
			finally 
			{
				if (objNewPic != null) objNewPic.Dispose();
				if (objPic != null) objPic.Dispose();
				objPic = null;
				objNewPic = null;

			}
		}
	}
}
