/*
 * Request carrying the chosen sponsor id as a string.
 */
namespace AldeTra
{
    public class SponsorUpdateRequestVO
    {
        public string id_sponsor;
    }
}
