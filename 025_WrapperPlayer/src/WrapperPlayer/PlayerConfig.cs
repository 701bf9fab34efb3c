/*
 * Holds the plain data that Player.start reads. start reads Url for Vid_Url, and Vid, PlayAuth,
 * Region and PlayConfig for Vid_Auth.
 */
namespace WrapperPlayer
{
	public class PlayerConfig
	{
	}

	public class PlayerSource
	{
		public string Title { get; set; }
		public string Url { get; set; }
		public string PlayConfig { get; set; }//playConfig配置项：https://help.aliyun.com/document_detail/120804.html?spm=a2c4g.11186623.2.6.30582c556DNX36#PlayerConfig:title=%E6%92%AD%E6%94%BE%E5%99%A8%E9%85%8D%E7%BD%AE(playConfig)
		public string Vid { get; set; }
		public string PlayAuth { get; set; }
		public string Region { get; set; } //用途scopename
	}
}
