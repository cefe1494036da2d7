using System;
using System.Collections.Generic;

namespace CrossPromoSDK
{
    [Serializable]
    public class CrossPromoModel
    {
        public long ID;

        // The promoted game's page, opened on a click.
        public string URL;

        public CrossPromoImage BannerImage = new CrossPromoImage();
        public CrossPromoImage IconImage = new CrossPromoImage();
    }

    [Serializable]
    public class CrossPromoImage
    {
        public string ImageURL;
    }

    /// <summary>
    /// A genre's file on the promo server: {"promos":[ ... ]}.
    /// </summary>
    [Serializable]
    public class CrossPromoList
    {
        public List<CrossPromoModel> promos;
    }
}
