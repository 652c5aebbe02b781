// Stand-in for PCLCrypto (not served): the symmetric algorithm provider type; the project only declares a field of it.
namespace PCLCrypto
{
	public interface ISymmetricKeyAlgorithmProvider
	{
	}
}
