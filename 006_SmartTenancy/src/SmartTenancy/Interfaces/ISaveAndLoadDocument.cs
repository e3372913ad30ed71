/*
 * Contract for saving a byte array under a filename, returning a bool result.
 */
namespace SmartTenancy.Interfaces
{
	public interface ISaveAndLoadDocument
	{		
		bool SaveDocument(string filename, byte[] data);		
	}
}
