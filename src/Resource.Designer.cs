#pragma warning disable 1591

namespace minotec
{
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Android.Resource.Designer", "17.0.0.0")]
	public class Resource : global::_Microsoft.Android.Resource.Designer.ResourceConstant
	{
		public Resource() : base()
		{
		}
	}
}
#pragma warning restore 1591
