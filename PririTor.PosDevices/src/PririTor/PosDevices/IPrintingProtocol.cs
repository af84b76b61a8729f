/*
 * Contract for printer transports: send a byte buffer, with an encoding name.
 */
namespace PririTor.PosDevices
{
	public interface IPrintingProtocol
	{
		void Print(byte[] buffer, string encodingName); 
	}
}
