/*
 * Holds the external link addresses that the link button reads, as static readonly strings kept in
 * one place for reuse.
 */
using UnityEngine;

namespace com.zaltelio.standards {
	// URLs in one place for easy reuse
	public class ZalteLio_URLs {
		public static readonly string MoreGamesURL = "http://play.google.com/store/search?q=pub:Example Studio";
		public static readonly string Facebook = "https://www.facebook.com/ExampleStudio";
        public static readonly string Twitter = "https://twitter.com/ExampleStudio";
	}
}
