using GalviBex;
using Newtonsoft.Json;
using Xunit;

namespace Tests {
	public class ToolsTests : World {
		private class Options {
			public string AppStoreId { get; set; }
			public int TargetFrameRate { get; set; }
		}

		[Fact]
		public void J50_JsonNamesAreUnderscoreLowerCase() {
			var settings = new JsonSerializerSettings { ContractResolver = new UnderscoreLowerCasePropertyNameContractResolver() };
			string json = JsonConvert.SerializeObject(new Options { AppStoreId = "42", TargetFrameRate = 30 }, settings);
			Assert.Equal("{\"app_store_id\":\"42\",\"target_frame_rate\":30}", json);
		}
	}
}
