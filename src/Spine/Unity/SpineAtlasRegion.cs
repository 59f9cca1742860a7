namespace Spine.Unity {
	/// <summary>A Unity IPropertyAttribute to get a region/page name from an atlas.</summary>
	public class SpineAtlasRegion : UnityEngine.PropertyAttribute {
		public string atlasAssetField;

		/// <summary>AtlasAsset field name. Optional.</summary>
		public SpineAtlasRegion (string atlasAssetField = "") {
			// Defaults to an empty string, so the field is never null.
			this.atlasAssetField = atlasAssetField;
		}
	}
}
