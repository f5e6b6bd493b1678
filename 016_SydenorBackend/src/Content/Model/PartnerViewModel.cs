/*
 * Copies a partner's slug and logo image URL from contract data into a read-only object.
 */
using System;
using SoldeTia.Bff.Model.Response;

namespace Sydenor.Backend.Content.Model
{
    public class PartnerViewModel
    {
        public string Slug { get; }
        public string LogoImageUrl { get; }

        public PartnerViewModel(PartnerContractData container)
        {
            // Null contract data throws here, so no instance is ever built empty.
            if (container == null)
            {
                throw new ArgumentNullException("PartnerViewModel cannot be created because container is null.");
            }

            this.Slug = container.Slug;
            this.LogoImageUrl = container.LogoImageUrl;
        }
    }
}
