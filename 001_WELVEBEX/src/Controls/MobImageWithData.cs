using System;
using Xamarin.Forms;

namespace WELVEBEX.Controls
{
	/// <summary>
	/// Image that carries data about its file.
	/// </summary>
	public class MobImageWithData : Image
	{
		/// <summary>
		/// The file image size property.
		/// </summary>
		public static readonly BindableProperty FileImageSizeProperty =
			BindableProperty.Create<MobImageWithData, double>(p => p.FileImageSize, 0.0);


		/// <summary>
		/// Gets or sets the size of the image file.
		/// </summary>
		public double FileImageSize
		{
			// Holds whatever number is set; nothing here reads the file, and it stays 0.0 until
			// set.
			get { return (double)GetValue(FileImageSizeProperty); }
			set { SetValue(FileImageSizeProperty, value); }
		}




		/// <summary>
		/// The create date property.
		/// </summary>
		public static readonly BindableProperty CreateDateProperty =
		BindableProperty.Create<MobImageWithData, DateTime>(p => p.CreateDate, new DateTime());


		/// <summary>
		/// Gets or sets the creation date of the image file.
		/// </summary>
		public DateTime CreateDate
		{
			// Defaults to new DateTime(), the minimum DateTime value, until a date is set.
			get { return (DateTime)GetValue(CreateDateProperty); }
			set { SetValue(CreateDateProperty, value); }
		}

		/// <summary>
		/// The file path property.
		/// </summary>
		public static readonly BindableProperty FilePathProperty = 
		BindableProperty.Create<MobImageWithData, string>(p => p.FilePath, String.Empty);

		/// <summary>
		/// Gets or sets the path of the image file.
		/// </summary>
		public string FilePath
		{
			// Defaults to an empty string and is separate from Source, so setting it does not
			// change the displayed image.
			get { return (string)GetValue(FilePathProperty); }
			set { SetValue(FilePathProperty, value); }
		}
	}
}
