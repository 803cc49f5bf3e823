/*
 * Naming helpers for the service's JSON: PascalToUnderscoreCase turns "AppStoreId" into
 * "app_store_id".
 */
using System.Text;

namespace GalviBex {
	public static class ServiceUtils {
		public static string PascalToUnderscoreCase(string name) {
			// An underscore goes before each capital that starts a new word: after a lower-case
			// letter or digit, or at the end of a run of capitals ("URLScheme" gives "url_scheme").
			var _builder	= new StringBuilder();
			for(var _i = 0; _i < name.Length; _i++) {
				var _c	= name[_i];
				if(_i > 0 && char.IsUpper(_c)) {
					var _previous	= name[_i - 1];
					var _nextLower	= _i + 1 < name.Length && char.IsLower(name[_i + 1]);
					if(char.IsLower(_previous) || char.IsDigit(_previous) || (char.IsUpper(_previous) && _nextLower)) {
						_builder.Append('_');
					}
				}
				_builder.Append(char.ToLowerInvariant(_c));
			}
			return _builder.ToString();
		}
	}
}
