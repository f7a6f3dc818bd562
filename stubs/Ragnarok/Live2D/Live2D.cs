// Stand-in replacement of the third-party Ragnarok library, written from the project's callers.
// Stand-in of the OpenGL renderer that draws plainly with GDI+: the Live2D element draws nothing.
namespace WhaleLibrary.Effects
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using Ragnarok.Forms.Shogi.View;
    using Ragnarok.Utility;

    /// <summary>An evaluation image set (Data/Evaluation/&lt;folder&gt;/info.xml).</summary>
    [DataContract(Namespace = "")]
    public class ImageSetInfo : InfoBase
    {
        /// <summary>Name of the element type that shows the set (see GLEvaluationElement.AddInternalType); empty: plain images.</summary>
        [DataMember]
        public string InternalType { get; set; }

        /// <summary>The image files of the set, from the lowest value to the highest.</summary>
        [DataMember]
        public List<string> ImageNames { get; set; }
    }

    public class GLLive2DElement : GLElement
    {
    }
}
