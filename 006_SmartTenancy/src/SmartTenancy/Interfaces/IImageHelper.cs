/*
 * Contract that takes image data as bytes and returns resized image bytes.
 */
namespace SmartTenancy.Interfaces
{
	public interface IImageHelper
	{
		byte[] ResizeImage(byte[] imageData);
	}
}
