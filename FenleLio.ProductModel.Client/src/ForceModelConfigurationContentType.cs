/*
 * Bit values; All (0x03) combines ForceModels (0x01) and DataServices (0x02).
 */
namespace FenleLio.ProductModel.Client
{
	public enum ForceModelConfigurationContentType
	{
		None = 0x0, 
		ForceModels = 0x01, 
		DataServices = 0x02,
		All = 0x03
	}
}
