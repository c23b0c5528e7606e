/*
 * List cell that binds three labels to its binding context's filename, extension and byte size, so
 * each row shows one attachment.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TelviLix.Converters;

namespace TelviLix.Views {
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class NewsItemAttachmentCell : ViewCell {
		public NewsItemAttachmentCell ()
		{
			// Must run before the bindings below, because it creates the named labels.
			InitializeComponent ();

            // Textual properties.
            attachmentName.SetBinding( Label.TextProperty, new Binding( "OriginalFilename" ) );
            fileType.SetBinding( Label.TextProperty, new Binding( "OriginalFileExt", stringFormat: "File Type: {0}" ) );
            // ByteConverter turns the raw byte count into text before stringFormat adds the label
            // prefix.
            fileSize.SetBinding( Label.TextProperty, new Binding( "SizeInBytes", converter: new ByteConverter(), stringFormat: "File Size: {0}" ) );
        }
    }
}
