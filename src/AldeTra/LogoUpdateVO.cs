/*
 * Request carrying the newly chosen logo id.
 */
using System;
namespace AldeTra
{
    [Serializable]
    public class LogoUpdateVO
    {
        public int id_logo;
    }
}
