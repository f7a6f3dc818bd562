/*
 * Option control types; each member except None carries a label through LabelDescriptionAttribute.
 */
namespace WhaleWatcher.Usi
{
	using System;
	using Ragnarok.Utility;

	[Serializable]
	public enum UsiOptionType
	{
		None,

		[LabelDescriptionAttribute(Label = "check")]
		CheckBox,

		[LabelDescriptionAttribute(Label = "spin")]
		SpinBox,

		[LabelDescriptionAttribute(Label="combo")]
		ComboBox,

		[LabelDescriptionAttribute(Label = "button")]
		Button,

		/// <summary>
		/// TextBox is labelled "string", not after its own name.
		/// </summary>
		[LabelDescriptionAttribute(Label = "string")]
		TextBox,
	}
}
