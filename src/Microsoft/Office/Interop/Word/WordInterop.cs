/*
 * Declares part of Word's COM object model as .NET interfaces: starting Word, opening and closing
 * documents, and reaching tables, cells, borders, shading, text ranges, content controls, inline
 * pictures and the selection. A caller creates Application, opens a Document through Documents,
 * and from there reaches Range objects through Tables, Characters, StoryRanges or
 * ActiveWindow.Selection. Each interface is dispatch-only and marked as type-equivalent by its
 * GUID, so the runtime matches it to Word's interface by id rather than to a particular interop
 * assembly. Calls are dispatched rather than made through vtable slots, so the order of members
 * here carries no meaning. The enums travel to Word as plain integers.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// Word's automation interfaces, only the members the program calls. Every call goes through
// IDispatch: by DispId where the member names one, otherwise by the member's name.
namespace Microsoft.Office.Interop.Word
{
	/// <summary>
	/// Casting a Word object to this interface asks the object for this GUID, so a wrong GUID makes
	/// the cast fail with InvalidCastException.
	/// </summary>
	[ComImport]
	[TypeIdentifier]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[Guid("00020970-0000-0000-C000-000000000046")]
	public interface _Application
	{
		/// <summary>
		/// Each read returns a runtime-callable wrapper around Word's live collection, and that
		/// wrapper holds a COM reference until it is released or collected.
		/// </summary>
		Documents Documents
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		/// <summary>
		/// The arguments are ref object so that Word receives VARIANTs. C# lets a caller omit them
		/// on a COM interface, and each omitted argument is sent as Type.Missing so Word applies
		/// its own default.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(1105)]
		void Quit([In][Optional][MarshalAs(UnmanagedType.Struct)] ref object SaveChanges, [In][Optional][MarshalAs(UnmanagedType.Struct)] ref object OriginalFormat, [In][Optional][MarshalAs(UnmanagedType.Struct)] ref object RouteDocument);
	}

	/// <summary>
	/// CoClass lets code write new Application(). The runtime then creates ApplicationClass and
	/// hands it back as this interface, and creation fails with a COMException when no COM class is
	/// registered under ApplicationClass's GUID.
	/// </summary>
	[ComImport]
	[Guid("00020970-0000-0000-C000-000000000046")]
	[CoClass(typeof(ApplicationClass))]
	public interface Application : _Application
	{
	}

	/// <summary>
	/// Its GUID is the class id the runtime passes to COM when an Application is created. It
	/// declares no members, so every call goes through the interfaces.
	/// </summary>
	[ComImport]
	[Guid("000209FF-0000-0000-C000-000000000046")]
	public class ApplicationClass
	{
	}

	[ComImport]
	[TypeIdentifier]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[DefaultMember("Visible")]
	[Guid("0002093B-0000-0000-C000-000000000046")]
	public interface Border
	{
		/// <summary>
		/// DispId 0 is the dispatch default value, and the DefaultMember attribute names the same
		/// property for .NET reflection.
		/// </summary>
		[DispId(0)]
		bool Visible
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[DispId(0)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[DispId(0)]
			[param: In]
			set;
		}

		/// <summary>
		/// A color is set by casting an int to WdColor, and Word receives that int unchanged.
		/// </summary>
		[DispId(7)]
		WdColor Color
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[DispId(7)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[DispId(7)]
			[param: In]
			set;
		}
	}

	[ComImport]
	[TypeIdentifier]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[Guid("0002093C-0000-0000-C000-000000000046")]
	public interface Borders : System.Collections.IEnumerable
	{
		/// <summary>
		/// The indexer takes a WdBorderType and Word receives its negative integer. Any int cast to
		/// the enum still compiles, and only Word checks it.
		/// </summary>
		[DispId(0)]
		Border this[[In] WdBorderType Index]
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[DispId(0)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
	}

	[ComImport]
	[TypeIdentifier]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[DefaultMember("Range")]
	[Guid("0002094E-0000-0000-C000-000000000046")]
	public interface Cell
	{
		/// <summary>
		/// DispId 0 makes Range the default value of a Cell, matching DefaultMember.
		/// </summary>
		[DispId(0)]
		Range Range
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[DispId(0)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		[DispId(105)]
		Shading Shading
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[DispId(105)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		/// <summary>
		/// Unlike Table.Borders, this property also has a setter, which passes a Borders object
		/// back to Word as an interface pointer.
		/// </summary>
		[DispId(1100)]
		Borders Borders
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[DispId(1100)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[DispId(1100)]
			[param: In]
			[param: MarshalAs(UnmanagedType.Interface)]
			set;
		}
	}

	[ComImport]
	[TypeIdentifier]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[DefaultMember("Item")]
	[Guid("0002095D-0000-0000-C000-000000000046")]
	public interface Characters : System.Collections.IEnumerable
	{
		/// <summary>
		/// Returns a Range covering only the final character of the text the collection spans.
		/// </summary>
		[DispId(4)]
		Range Last
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[DispId(4)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
	}

	[ComImport]
	[TypeIdentifier]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[Guid("EE95AFE3-3026-4172-B078-0E79DAB5CC3D")]
	public interface ContentControl
	{
		[DispId(1)]
		Range Range
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[DispId(1)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		/// <summary>
		/// With DeleteContents false, the default here, Word removes the control and keeps its text
		/// in the document. With true, the text is removed too.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(8)]
		void Delete([In] bool DeleteContents = false);

		/// <summary>
		/// The title is read and written as a BSTR, so a null or empty title reaches Word as an
		/// empty string.
		/// </summary>
		[DispId(12)]
		string Title
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[DispId(12)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[DispId(12)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}
	}

	[ComImport]
	[TypeIdentifier]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[DefaultMember("Item")]
	[Guid("804CD967-F83B-432D-9446-C61A45CFEFF0")]
	public interface ContentControls : System.Collections.IEnumerable
	{
		/// <summary>
		/// DispId -4 is the standard new-enum id. Word returns an IEnumVARIANT, which the custom
		/// marshaler wraps as an IEnumerator, and the new modifier hides IEnumerable.GetEnumerator
		/// so foreach over this interface uses this call.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(-4)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		new System.Collections.IEnumerator GetEnumerator();

		/// <summary>
		/// When Type is omitted it defaults to rich text. Range goes by ref as a VARIANT, and when
		/// it is omitted Word picks the location itself.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(1)]
		[return: MarshalAs(UnmanagedType.Interface)]
		ContentControl Add([In][Optional][DefaultParameterValue(WdContentControlType.wdContentControlRichText)] WdContentControlType Type, [In][Optional][MarshalAs(UnmanagedType.Struct)] ref object Range);
	}

	[ComImport]
	[TypeIdentifier]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[Guid("0002096B-0000-0000-C000-000000000046")]
	public interface Document
	{
		Tables Tables
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		Characters Characters
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		Window ActiveWindow
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		/// <summary>
		/// Typed only as IEnumerable, so enumerating it yields plain objects that must be cast to
		/// Range.
		/// </summary>
		System.Collections.IEnumerable StoryRanges
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		/// <summary>
		/// Passes no arguments, so Word saves to the file the document was opened from.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void Save();

		/// <summary>
		/// Shares DispId 1105 with _Application.Quit. Each id is looked up on its own interface, so
		/// the same number calls a different method here.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(1105)]
		void Close([In][Optional][MarshalAs(UnmanagedType.Struct)] ref object SaveChanges, [In][Optional][MarshalAs(UnmanagedType.Struct)] ref object OriginalFormat, [In][Optional][MarshalAs(UnmanagedType.Struct)] ref object RouteDocument);
	}

	[ComImport]
	[TypeIdentifier]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[DefaultMember("Item")]
	[Guid("0002096C-0000-0000-C000-000000000046")]
	public interface Documents : System.Collections.IEnumerable
	{
		/// <summary>
		/// Only FileName is required, yet all sixteen parameters are ref object. A C# caller can
		/// pass just FileName and let the rest go as Type.Missing, or pass a boolean VARIANT in
		/// ReadOnly or Visible to change how Word opens the file.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(19)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Document Open([In][MarshalAs(UnmanagedType.Struct)] ref object FileName, [In][Optional][MarshalAs(UnmanagedType.Struct)] ref object ConfirmConversions, [In][Optional][MarshalAs(UnmanagedType.Struct)] ref object ReadOnly, [In][Optional][MarshalAs(UnmanagedType.Struct)] ref object AddToRecentFiles, [In][Optional][MarshalAs(UnmanagedType.Struct)] ref object PasswordDocument, [In][Optional][MarshalAs(UnmanagedType.Struct)] ref object PasswordTemplate, [In][Optional][MarshalAs(UnmanagedType.Struct)] ref object Revert, [In][Optional][MarshalAs(UnmanagedType.Struct)] ref object WritePasswordDocument, [In][Optional][MarshalAs(UnmanagedType.Struct)] ref object WritePasswordTemplate, [In][Optional][MarshalAs(UnmanagedType.Struct)] ref object Format, [In][Optional][MarshalAs(UnmanagedType.Struct)] ref object Encoding, [In][Optional][MarshalAs(UnmanagedType.Struct)] ref object Visible, [In][Optional][MarshalAs(UnmanagedType.Struct)] ref object OpenAndRepair, [In][Optional][MarshalAs(UnmanagedType.Struct)] ref object DocumentDirection, [In][Optional][MarshalAs(UnmanagedType.Struct)] ref object NoEncodingDialog, [In][Optional][MarshalAs(UnmanagedType.Struct)] ref object XMLTransform);
	}

	[ComImport]
	[TypeIdentifier]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[Guid("00020952-0000-0000-C000-000000000046")]
	public interface Font
	{
		WdColor Color
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[param: In]
			set;
		}
	}

	/// <summary>
	/// Declares no members, so the object AddPicture returns can only be held or released through
	/// this interface.
	/// </summary>
	[ComImport]
	[TypeIdentifier]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[Guid("000209A8-0000-0000-C000-000000000046")]
	public interface InlineShape
	{
	}

	[ComImport]
	[TypeIdentifier]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[DefaultMember("Item")]
	[Guid("000209A9-0000-0000-C000-000000000046")]
	public interface InlineShapes : System.Collections.IEnumerable
	{
		/// <summary>
		/// FileName is a plain string sent as a BSTR, unlike the optional VARIANT arguments. Range
		/// chooses where the picture goes, and with Range omitted Word picks the location.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(100)]
		[return: MarshalAs(UnmanagedType.Interface)]
		InlineShape AddPicture([In][MarshalAs(UnmanagedType.BStr)] string FileName, [In][Optional][MarshalAs(UnmanagedType.Struct)] ref object LinkToFile, [In][Optional][MarshalAs(UnmanagedType.Struct)] ref object SaveWithDocument, [In][Optional][MarshalAs(UnmanagedType.Struct)] ref object Range);
	}

	[ComImport]
	[TypeIdentifier]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[DefaultMember("Text")]
	[Guid("0002095E-0000-0000-C000-000000000046")]
	public interface Range
	{
		/// <summary>
		/// Setting Text replaces the whole content of the range with the given string.
		/// </summary>
		[DispId(0)]
		string Text
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[DispId(0)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[DispId(0)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}

		[DispId(5)]
		Font Font
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[DispId(5)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[DispId(5)]
			[param: In]
			[param: MarshalAs(UnmanagedType.Interface)]
			set;
		}

		[DispId(311)]
		ShapeRange ShapeRange
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[DispId(311)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		[DispId(319)]
		InlineShapes InlineShapes
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[DispId(319)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		/// <summary>
		/// Returns the next range Word links after this one, so a caller can walk a story chain
		/// that starts from StoryRanges.
		/// </summary>
		[DispId(320)]
		Range NextStoryRange
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[DispId(320)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		/// <summary>
		/// Makes this range Word's current selection, which Selection members such as Copy then act
		/// on. Table.Select does the same for a whole table.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(65535)]
		void Select();

		[DispId(424)]
		ContentControls ContentControls
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[DispId(424)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
	}

	[ComImport]
	[TypeIdentifier]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[Guid("00020975-0000-0000-C000-000000000046")]
	public interface Selection
	{
		ContentControls ContentControls
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		/// <summary>
		/// Extends the selection to the whole story it lies in, which is often done before Copy.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void WholeStory();

		/// <summary>
		/// Copy and Paste go through the Windows clipboard. They replace whatever the clipboard
		/// held and rely on nothing else changing it between the two calls.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void Copy();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void Paste();
	}

	[ComImport]
	[TypeIdentifier]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[Guid("0002093A-0000-0000-C000-000000000046")]
	public interface Shading
	{
		/// <summary>
		/// A cell's shading is changed by writing an int cast to WdColor here.
		/// </summary>
		WdColor BackgroundPatternColor
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[param: In]
			set;
		}
	}

	[ComImport]
	[TypeIdentifier]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[Guid("000209A0-0000-0000-C000-000000000046")]
	public interface Shape
	{
		/// <summary>
		/// TextFrame leads to the text inside a shape through its TextRange.
		/// </summary>
		TextFrame TextFrame
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
	}

	[ComImport]
	[TypeIdentifier]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[Guid("000209B5-0000-0000-C000-000000000046")]
	public interface ShapeRange : System.Collections.IEnumerable
	{
		/// <summary>
		/// Enumerates the shapes in the range through the same new-enum id and marshaler as
		/// ContentControls. Items arrive as objects that must be cast to Shape.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(-4)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		new System.Collections.IEnumerator GetEnumerator();
	}

	[ComImport]
	[TypeIdentifier]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[Guid("00020951-0000-0000-C000-000000000046")]
	public interface Table
	{
		/// <summary>
		/// Makes the whole table the current selection, so later Selection calls such as Copy act
		/// on it.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(65535)]
		void Select();

		[DispId(1100)]
		Borders Borders
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[DispId(1100)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		/// <summary>
		/// Rows and columns count from 1 in Word, so the top-left cell is Cell(1, 1). An index
		/// outside the table makes Word raise an error, which surfaces as a COMException.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Cell Cell([In] int Row, [In] int Column);
	}

	[ComImport]
	[TypeIdentifier]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[Guid("0002094D-0000-0000-C000-000000000046")]
	public interface Tables : System.Collections.IEnumerable
	{
		/// <summary>
		/// Tables count from 1 in document order, so this[1] is the first table in the document.
		/// </summary>
		[DispId(0)]
		Table this[[In] int Index]
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[DispId(0)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
	}

	[ComImport]
	[TypeIdentifier]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[Guid("000209B2-0000-0000-C000-000000000046")]
	public interface TextFrame
	{
		Range TextRange
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
	}

	[ComImport]
	[TypeIdentifier]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[Guid("00020962-0000-0000-C000-000000000046")]
	public interface Window
	{
		/// <summary>
		/// A document's Selection is reached through its ActiveWindow.
		/// </summary>
		Selection Selection
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
	}

	/// <summary>
	/// The four sides carry Word's negative ids. Word reads the integer, not the name, so the
	/// values must stay as they are.
	/// </summary>
	public enum WdBorderType
	{
		wdBorderTop = -1,
		wdBorderLeft = -2,
		wdBorderBottom = -3,
		wdBorderRight = -4
	}

	/// <summary>
	/// Declares no named values. Any int cast to WdColor is passed to Word unchanged, so colors are
	/// written as integers cast to this type.
	/// </summary>
	public enum WdColor
	{
	}

	/// <summary>
	/// Rich text, value 0, is the type ContentControls.Add uses when none is given. Value 1 is the
	/// plain text control.
	/// </summary>
	public enum WdContentControlType
	{
		wdContentControlRichText = 0,
		wdContentControlText = 1
	}
}
