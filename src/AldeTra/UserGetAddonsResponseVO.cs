/*
 * User inventory response: a status code plus owned addons, shoes and equipment arrays in a nested
 * object.
 */
using System;
namespace AldeTra
{
    [Serializable]
    public class UserGetAddonsInnerResponseVO
    {
        public AddonResponseModel[] addons;
        public ShoeResponseModel[] shoes;
        public EquipResponseModel[] equipment;
    }

    [Serializable]
    public class UserGetAddonsResponseVO
    {
        public int code;
        public UserGetAddonsInnerResponseVO data;
    }
}
