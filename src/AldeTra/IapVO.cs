/*
 * In-app purchase payload naming the platform, token, package and product. The static platform
 * strings are not instance fields, so serialization leaves them out.
 */
using System;

namespace AldeTra { 
[Serializable]
public class IapVO {

	public static readonly string PLATFORM_ANDROID = "android";
	public static readonly string PLATFORM_IOS = "ios";
	public static readonly string PLATFORM_PAYPAL = "paypal";

    public string platform;
    public string token;
    public string packageName;
    public string productId; 
}

}
