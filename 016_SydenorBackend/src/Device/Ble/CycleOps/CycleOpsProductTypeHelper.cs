/*
 * Classifies devices by their PnP id. Only the USB-IF vendor id source together with the id 0x22BB
 * counts as this vendor, and the product id maps to ProductType only when the enum defines that
 * value.
 */
using Sydenor.Backend.Device.Ble.DeviceInformation;

namespace Sydenor.Backend.Device.Ble.CycleOps
{
    public static class CycleOpsProductTypeHelper {
        /// <summary>
        /// Only the three trainer kinds return true.
        /// </summary>
        public static bool IsTrainer(ProductType type) {
            switch (type) {
                case ProductType.MagneticTrainer:
                case ProductType.FluidTrainer:
                case ProductType.DirectDriveTrainer:
                    return true;
            }
            return false;
        }

        public static bool IsCycleOpsProduct(PnPId pnp) {
            return pnp.VendorIdSource == VendorIdSource.UsbImplementerForumAssignedVendorId && pnp.VendorId == 0x22BB;
        }

        public static ProductType CreateFromProductPnpId(PnPId pnp) {
            if (IsCycleOpsProduct(pnp) && System.Enum.IsDefined(typeof(ProductType), (int)pnp.ProductId)) {
                return (ProductType)pnp.ProductId;
            }
            return ProductType.Unknown;
        }
    }
}
