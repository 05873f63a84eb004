/*
 * Declares the managed entry points into the native SACD.dll through platform invoke. The class
 * holds no state, and every member is a static extern. The groups are text dialogs and STT files;
 * DSDIFF queries on an IntPtr handle from SACD_OpenDSDIFF; 2-channel, multi-channel and master TOC
 * set-up; image-file writers that take the sector number by ref; and progress dialogs, reports and
 * DST encoding. Values read from a DSDIFF handle mostly have the same types as the set-up
 * parameters, so they pass between them without casts. Unmarked bool parameters use the 4-byte
 * Win32 BOOL layout.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace sacd_authoring_app
{
	/// <summary>
	/// Summary description for sacd.
	/// </summary>
	public class sacd
	{
	//////////////////////
	// sacd_master text //
	//////////////////////

	[DllImport("SACD.dll")] public static extern void SACD_ShowMasterTextDialog();
	/// <summary>
	/// These first declarations name no CallingConvention, so they use the platform default,
	/// CallingConvention.Winapi. On Windows desktop that is StdCall, the same convention spelled
	/// out explicitly further down.
	/// </summary>
	[DllImport("SACD.dll")] public static extern void SACD_Show2ChannelTextDialog();
	[DllImport("SACD.dll")] public static extern void SACD_ShowMultiChannelTextDialog();
	/// <summary>
	/// CharSet.Unicode with LPWStr sends the path as a null-terminated UTF-16 string. The bool
	/// result is read as a 4-byte Win32 BOOL, and any nonzero value becomes true.
	/// </summary>
	[DllImport("SACD.dll", CharSet=CharSet.Unicode)] public static extern bool SACD_LoadSttFile([MarshalAs(UnmanagedType.LPWStr)] string path);
	/// <summary>
	/// The path is converted to the system ANSI code page as a null-terminated char string, so
	/// characters missing from that code page are replaced. The returned IntPtr is what
	/// SACD_CloseDSDIFF and the other DSDIFF calls take as their handle.
	/// </summary>
	[DllImport("SACD.dll", CharSet=CharSet.Ansi)] public static extern System.IntPtr SACD_OpenDSDIFF([MarshalAs(UnmanagedType.LPStr)] string file_path);
	/// <summary>
	/// flag_zero_marker_offsets has no MarshalAs, so it crosses as a 4-byte BOOL, not as a single
	/// byte.
	/// </summary>
	[DllImport("SACD.dll", CharSet=CharSet.Ansi)] public static extern bool SACD_ReadDSDIFFFile( IntPtr handle,
																								 bool flag_zero_marker_offsets);
	/// <summary>
	/// IntPtr carries the handle unchanged at pointer width: 4 bytes in a 32-bit process and 8 in a
	/// 64-bit one.
	/// </summary>
	[DllImport("SACD.dll", CharSet=CharSet.Ansi)] public static extern void SACD_CloseDSDIFF( IntPtr handle );
	[DllImport("SACD.dll", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)] public static extern bool SACD_is_DST_DSDIFF( IntPtr handle);

	/// <summary>
	/// The ref parameters are pinned pointers that the library writes through, with widths fixed by
	/// MarshalAs. timecode and track_length are 4 bytes, and no_indexes and track_flags are 2 bytes
	/// each. track_no is one unsigned byte, so track numbers range from 0 to 255. no_indexes has
	/// the ushort type that SACD_DSDIFFGetIndex takes as index_no. track_flags has the ushort type
	/// that SACD_ConvertDSDIFFToSACDTrackFlags accepts.
	/// </summary>
	[DllImport("SACD.dll", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]  public static extern bool SACD_DSDIFFGetTrackInfo(IntPtr handle,
																																				  [MarshalAs(UnmanagedType.U1)]
																																				  byte track_no,
																																				  [MarshalAs(UnmanagedType.U4)]
																																				  ref uint timecode,
																																				  [MarshalAs(UnmanagedType.U4)]
																																				  ref uint track_length,
																																				  [MarshalAs(UnmanagedType.U2)]
																																				  ref ushort no_indexes,
																																				  [MarshalAs(UnmanagedType.U2)]
																																                  ref ushort track_flags);
	/// <summary>
	/// Returns a byte, the type of number_of_tracks in SACD_Set2ChAreaDataEx and
	/// SACD_SetMultiChAreaDataEx, so a count of up to 255 passes straight through.
	/// </summary>
	[DllImport("SACD.dll", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]  public static extern byte SACD_DSDIFFGetNoTracks( IntPtr handle);
	[DllImport("SACD.dll", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]  public static extern bool SACD_is_EM_DSDIFF(IntPtr handle);
	[DllImport("SACD.dll", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]  public static extern bool SACD_DSDIFFVerifyMarkers( IntPtr handle);
	/// <summary>
	/// Returns a ushort, but the area and track-area calls take the channel count as a byte. An
	/// unchecked cast keeps only the low 8 bits, so 258 would arrive as 2.
	/// </summary>
	[DllImport("SACD.dll", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]  public static extern ushort SACD_DSDIFFGetNoChannels( IntPtr handle );
	/// <summary>
	/// The uint frame count has the type of number_of_frames in both image-file track-area writers.
	/// </summary>
	[DllImport("SACD.dll", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]  public static extern uint SACD_DSDIFFGetNoFrames( IntPtr handle );
	[DllImport("SACD.dll", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]  public static extern byte SACD_Get2ChNumberOfTextChannels();
	[DllImport("SACD.dll", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]  public static extern byte SACD_Get2ChNumberOfTracks();
	[DllImport("SACD.dll", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]  public static extern byte SACD_GetMultiChNumberOfTextChannels();
	[DllImport("SACD.dll", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]  public static extern byte SACD_GetMultiChNumberOfTracks();
	/// <summary>
	/// These byte offsets match the track_offset parameter of the corresponding Set...AreaDataEx
	/// call.
	/// </summary>
	[DllImport("SACD.dll", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]  public static extern byte SACD_Get2ChTrackOffset();
	[DllImport("SACD.dll", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]  public static extern byte SACD_GetMultiChTrackOffset();
	/// <summary>
	/// Both flags are unmarked bools, so each crosses as a 4-byte BOOL.
	/// </summary>
	[DllImport("SACD.dll", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]  public static extern bool SACD_PrepareDisc( bool includes_2_ch_area,
																										bool includes_multi_channel_area);

	/// <summary>
	/// disc_type is one unsigned byte, the same type SACD_DSTEstimateCompressionGain takes as
	/// disc_type.
	/// </summary>
	[DllImport("SACD.dll", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]  public static extern void SACD_SetDiscType( [MarshalAs(UnmanagedType.U1)]
																																		byte disc_type );

	/// <summary>
	/// em_file goes as UTF-16 through LPWStr. bool is not blittable, so for ref bool abort the
	/// marshaler passes a pointer to a temporary 4-byte copy and copies it back only when the call
	/// returns. A change another thread makes to the managed variable during the call is therefore
	/// not seen by the library.
	/// </summary>
	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern uint SACD_Set2ChAreaDataEx ( [MarshalAs(UnmanagedType.U1)]
																																					 byte frame_format,
																																					 [MarshalAs(UnmanagedType.U4)]
																																					 uint total_area_playtime,
																																					 [MarshalAs(UnmanagedType.U1)]
																																					 byte track_offset,
																																					 [MarshalAs(UnmanagedType.U1)]
																																					 byte number_of_tracks,
																																					 [MarshalAs(UnmanagedType.U4)]
																																					 uint track_area_start_address,
																																					 [MarshalAs(UnmanagedType.LPWStr)]
																 													                 string em_file,
																																					 ref bool     abort);

	/// <summary>
	/// Per-track entry for the 2-channel area. start_time and length are 4-byte values, and
	/// index_list_present is a 4-byte BOOL. track_flags is the byte that
	/// SACD_ConvertDSDIFFToSACDTrackFlags returns.
	/// </summary>
	[DllImport("SACD.dll", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]  public static extern void SACD_Set2ChAreaTrack([MarshalAs(UnmanagedType.U1)]
																																		byte track_number,
																																		[MarshalAs(UnmanagedType.U4)]
																																		uint start_time,
																																		[MarshalAs(UnmanagedType.U4)]
																																		uint length,
																																		bool index_list_present,
																																		[MarshalAs(UnmanagedType.U1)]
																																		byte track_flags,
																																		[MarshalAs(UnmanagedType.U1)]
																																		byte attribute );

	/// <summary>
	/// index_no is a ushort like the no_indexes count from SACD_DSDIFFGetTrackInfo. The uint
	/// written through index_timecode has the type that SACD_Set2ChAreaIndex and
	/// SACD_SetMultiChAreaIndex take as index_start_tc.
	/// </summary>
	[DllImport("SACD.dll", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]  public static extern bool SACD_DSDIFFGetIndex( IntPtr handle,
																																	 [MarshalAs(UnmanagedType.U1)]
																															    byte track_no,
																															    [MarshalAs(UnmanagedType.U2)]
																															    ushort index_no,
																															    [MarshalAs(UnmanagedType.U4)]
																															    ref uint index_timecode ); 
	
	/// <summary>
	/// index crosses as an unsigned 2-byte value, and the result as a 4-byte BOOL.
	/// </summary>
	[DllImport("SACD.dll", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]  public static extern bool SACD_DSDIFFGetSpecifiedBoolean( IntPtr handle,
																																			[MarshalAs(UnmanagedType.U2)]
																																			ushort index ); 
	
	/// <summary>
	/// The long return carries a signed 64-bit integer in full, and both indexes are unsigned
	/// 2-byte values.
	/// </summary>
	[DllImport("SACD.dll", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]  public static extern long SACD_DSDIFFGetSpecifiedInt64( IntPtr handle,
																																				  [MarshalAs(UnmanagedType.U2)]
																																				  ushort index1,
																																				  [MarshalAs(UnmanagedType.U2)]
																																				  ushort index2 ); 

	/// <summary>
	/// name is an in/out buffer: the marshaler allocates UTF-16 space from the StringBuilder's
	/// capacity and copies the text back afterward, so the caller must set the capacity first.
	/// name_length is passed by pointer as a signed 4-byte int that the library can read and
	/// change. The handle comes third here, unlike in the other DSDIFF queries.
	/// </summary>
	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern bool SACD_DSDIFFGetSpecifiedString( StringBuilder name,
																																						  [MarshalAs(UnmanagedType.I4)]
																																						  ref int name_length,
																																						  IntPtr handle,
																															                              [MarshalAs(UnmanagedType.U2)]
																															                              ushort index1,
																																			              [MarshalAs(UnmanagedType.U2)]
																															                              ushort index2 ); 

	/// <summary>
	/// No string crosses here. The arguments are a 1-byte track and a 4-byte start timecode,
	/// matched by position.
	/// </summary>
	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)] public static extern bool SACD_Set2ChAreaIndex( [MarshalAs(UnmanagedType.U1)]
																			byte track,
																			[MarshalAs(UnmanagedType.U4)]
																			 uint index_start_tc ); 
	
	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern bool SACD_Set2ChAreaText();
	/// <summary>
	/// The returned text stays the library's own buffer, so it comes back as a pointer for
	/// Marshal.PtrToStringUni; a string return would have the marshaler free it. The same holds for
	/// the multi-channel, master and image file variants.
	/// </summary>
	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern IntPtr SACD_Get2ChAreaErrorString();
	/// <summary>
	/// Copies the error text into the caller's StringBuilder instead of returning a pointer. The
	/// buffer and name_length rules are the same as for SACD_DSDIFFGetSpecifiedString.
	/// </summary>
	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern bool SACD_Get2ChAreaErrorStringEx( StringBuilder name, ref int name_length );

	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern void SACD_DeleteDisc(  );
	/// <summary>
	/// The ushort TOC size has the type of two_chan_toc_size in SACD_SetMasterDiscLinks, so it
	/// passes there without a cast.
	/// </summary>
	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern ushort SACD_Get2ChAreaTocSize();

	/// <summary>
	/// Same layout as SACD_Set2ChAreaDataEx plus one byte, no_channels, placed before em_file.
	/// Arguments are matched by position, so this order must stay as the library expects. abort
	/// follows the same copy-in, copy-out rule.
	/// </summary>
	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern uint SACD_SetMultiChAreaDataEx ( [MarshalAs(UnmanagedType.U1)]
																																					 byte frame_format,
																																					 [MarshalAs(UnmanagedType.U4)]
																																					 uint total_area_playtime,
																																					 [MarshalAs(UnmanagedType.U1)]
																																					 byte track_offset,
																																					 [MarshalAs(UnmanagedType.U1)]
																																					 byte number_of_tracks,
																																					 [MarshalAs(UnmanagedType.U4)]
																																					 uint track_area_start_address,
																																					 [MarshalAs(UnmanagedType.U1)]
																																					 byte no_channels,
																																					 [MarshalAs(UnmanagedType.LPWStr)]
																																					 string em_file,
																																					 ref bool     abort);

	/// <summary>
	/// Same parameter layout and widths as SACD_Set2ChAreaTrack, including the 4-byte BOOL for
	/// index_list_present.
	/// </summary>
	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern void SACD_SetMultiChAreaTrack ( [MarshalAs(UnmanagedType.U1)]
																																			  byte track_number,
																																			  [MarshalAs(UnmanagedType.U4)]
																																			  uint start_time,
																																			  [MarshalAs(UnmanagedType.U4)]
																																			  uint length,
																																			  bool index_list_present,
																															                  [MarshalAs(UnmanagedType.U1)]
																																			  byte track_flags,
																															                  [MarshalAs(UnmanagedType.U1)]
																																			  byte attribute );

	/// <summary>
	/// Same 1-byte track and 4-byte timecode pair as SACD_Set2ChAreaIndex.
	/// </summary>
	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)] public static extern bool SACD_SetMultiChAreaIndex( [MarshalAs(UnmanagedType.U1)]
																			byte track,
																			[MarshalAs(UnmanagedType.U4)]
																			uint index_start_tc ); 

	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern bool SACD_SetMultiChAreaText();

	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern IntPtr SACD_GetMultiChAreaErrorString();

	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern bool SACD_GetMultiChAreaErrorStringEx( StringBuilder name, ref int name_length );

	/// <summary>
	/// Matches the ushort multi_chan_toc_size in SACD_SetMasterDiscLinks.
	/// </summary>
	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern ushort SACD_GetMultiChAreaTocSize();

	/// <summary>
	/// Takes two 4-byte values and one 2-byte size per area, with the 2-channel group first and the
	/// multi-channel group second.
	/// </summary>
	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern void SACD_SetMasterDiscLinks ( [MarshalAs(UnmanagedType.U4)]
																																				uint two_chan_toc_1,
																																				[MarshalAs(UnmanagedType.U4)]
																																				uint two_chan_toc_2,
																																				[MarshalAs(UnmanagedType.U2)]
																																				ushort two_chan_toc_size,
																																				[MarshalAs(UnmanagedType.U4)]
																																				uint multi_chan_toc_1,
																																				[MarshalAs(UnmanagedType.U4)]
																																				uint multi_chan_toc_2,
																																				[MarshalAs(UnmanagedType.U2)]
																																				ushort multi_chan_toc_size );

	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern bool SACD_SetMasterText();

	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern IntPtr SACD_GetMasterErrorString();

	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern bool SACD_GetMasterErrorStringEx( StringBuilder name,
																																						  ref int name_length );

	/// <summary>
	/// Takes five 4-byte sector counts. None of the progress calls pass a handle, so the managed
	/// side holds nothing that ties open, poll and close together.
	/// </summary>
	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern void SACD_OpenProgressDialog ( [MarshalAs(UnmanagedType.U4)]
																																					  uint total_sectors,
																																					  [MarshalAs(UnmanagedType.U4)]
																																					  uint size_of_2ch_area_toc,
																																					  [MarshalAs(UnmanagedType.U4)]
																																					  uint size_of_2ch_track_area,
																																					  [MarshalAs(UnmanagedType.U4)]
																																					  uint size_of_mch_area_toc,
																																					  [MarshalAs(UnmanagedType.U4)]
																																					  uint size_of_mch_track_area );

	/// <summary>
	/// filename is UTF-16, and the three flags each cross as a 4-byte BOOL.
	/// </summary>
	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern bool SACD_ImageFileOpen ( [MarshalAs(UnmanagedType.LPWStr)]
																																				string filename,
																																				bool full_image_file,
																																				bool check_tape_is_empty,
																																				bool write_L1_of_DL_to_2nd_AIT_mode );

	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern bool SACD_ImageFileWriteVOL1Sector();

	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern bool SACD_ImageFileWriteHDR1DVDIDSector();

	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern bool SACD_ImageFileWriteFilemark();

	/// <summary>
	/// Takes a 4-byte sector total followed by four identifier strings, each sent as UTF-16.
	/// </summary>
	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern bool SACD_ImageFileWriteDVDIDSectors ( [MarshalAs(UnmanagedType.U4)]
																																						 uint total_number_of_sectors,
																																						 [MarshalAs(UnmanagedType.LPWStr)]
																																						 string title_id,
																																						 [MarshalAs(UnmanagedType.LPWStr)]
																																						 string contents_id,
																																						 [MarshalAs(UnmanagedType.LPWStr)]
																																						 string customer_id,
																																						 [MarshalAs(UnmanagedType.LPWStr)]
																																						 string authoring_id);

	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern bool SACD_ImageFileWriteEOF1DVDIDSector();

	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern bool SACD_ImageFileWriteHDR1DVDIMAGESector();

	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern bool SACD_ImageFileWriteEOF1DVDIMAGESector();

	/// <summary>
	/// uint is blittable, so ref sector_number is a pinned pointer to the caller's variable.
	/// Whatever the library writes there is in that variable when the call returns. This holds for
	/// every image-file writer here that takes ref uint sector_number.
	/// </summary>
	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern bool SACD_ImageFileWriteFileSystemArea ( [MarshalAs(UnmanagedType.U4)]
																																					 ref uint sector_number );

	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern bool SACD_ImageFileWriteMasterTocArea ( [MarshalAs(UnmanagedType.U4)]
																																					 ref uint sector_number );

	/// <summary>
	/// number_of_sectors is passed by value alongside the ref sector_number.
	/// </summary>
	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern bool SACD_ImageFileWritePaddingSectors ( [MarshalAs(UnmanagedType.U4)]
																																					 ref uint sector_number,
																																					 [MarshalAs(UnmanagedType.U4)]
																																					 uint number_of_sectors );

	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern bool SACD_ImageFileWrite2ChAreaToc ( [MarshalAs(UnmanagedType.U4)]
																																					 ref uint sector_number );

	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern uint GETDSDIFFFRAMESWRITTEN_CALLBACK();

	/// <summary>
	/// Under CharSet.Ansi, intermediate_dsdiff and overslog have no MarshalAs, so they go as ANSI
	/// strings; the multi-channel writer sends its path as UTF-16. frame_format is 2 bytes here but
	/// a byte in SACD_Set2ChAreaDataEx. function_pointer is a raw address. If it comes from
	/// Marshal.GetFunctionPointerForDelegate, that delegate must stay referenced while the library
	/// may call it, or the garbage collector can reclaim it.
	/// </summary>
	[DllImport("SACD.dll", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)] public static extern bool SACD_ImageFileWrite2ChTrackArea ( [MarshalAs(UnmanagedType.U4)] ref uint sector_number,
		                                                                      [MarshalAs(UnmanagedType.U2)] ushort frame_format,
																	          [MarshalAs(UnmanagedType.U4)] uint number_of_frames,
																	          ref bool abort,
																	          string intermediate_dsdiff,
																	          IntPtr function_pointer,
																	          string overslog );

	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern bool SACD_ImageFilePadToEndOfSector();

	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern bool SACD_ImageFileWriteMultiChAreaToc ( [MarshalAs(UnmanagedType.U4)]
																																					 ref uint sector_number );

	/// <summary>
	/// number_of_channels is one byte, and unlike the 2-channel writer there is no overs log path.
	/// function_ptr follows the same delegate lifetime rule as function_pointer above.
	/// </summary>
	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)] public static extern bool SACD_ImageFileWriteMultiChTrackArea (  [MarshalAs(UnmanagedType.U4)] ref uint sector_number,
		                                                                       [MarshalAs(UnmanagedType.U2)] ushort frame_format,
				             	                                               [MarshalAs(UnmanagedType.U4)] uint number_of_frames,
														                       [MarshalAs(UnmanagedType.U1)] byte number_of_channels,
														                       ref bool abort,
																	           [MarshalAs(UnmanagedType.LPWStr)] string intermediate_dsdiff,
																	           IntPtr function_ptr);

	/// <summary>
	/// eject_tape crosses as a 4-byte BOOL.
	/// </summary>
	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern void SACD_ImageFileClose(
																														                         bool eject_tape );

	/// <summary>
	/// pathname is UTF-16, and overs_logged is a 4-byte BOOL.
	/// </summary>
	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern bool SACD_CreateCMReport ( [MarshalAs(UnmanagedType.LPWStr)]
																																					string pathname,
																																					bool overs_logged );

	/// <summary>
	/// sectors_written is passed by value. abort is a ref bool copied back on return, so the
	/// library's answer appears in the caller's variable only after the call.
	/// </summary>
	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern void SACD_PollProgressDialog ( [MarshalAs(UnmanagedType.U4)]
																																					  uint sectors_written,
																																					 ref bool abort);

	/// <summary>
	/// Under CharSet.Ansi with no MarshalAs, pathname is converted to the ANSI code page, whereas
	/// SACD_CreateCMReport receives its path as UTF-16.
	/// </summary>
	[DllImport("SACD.dll", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]  public static extern bool SACD_ViewCMReport(
																																					string pathname);

	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern void SACD_CloseProgressDialog();

	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern IntPtr SACD_GetImageFileErrorString();

	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern bool SACD_GetImageFileErrorStringEx( StringBuilder name,
																																						   ref int name_length );

	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern IntPtr SACD_GetMasterTextDialogHandle();
	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern IntPtr SACD_Get2ChannelTextDialogHandle();
	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern IntPtr SACD_GetMultiChannelTextDialogHandle();
	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern bool SACD_IsSttDataModified();
	/// <summary>
	/// Returns a single byte of flags, the same width SACD_ResetSttData takes as its flags
	/// argument.
	/// </summary>
	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern byte SACD_GetModifiedNonAreaFlags();
	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern bool SACD_SaveSttFile(
																																	   [MarshalAs(UnmanagedType.LPWStr)]
																																	   string pathname );

	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern void SACD_Set2ChEMfilename(
																																					  [MarshalAs(UnmanagedType.LPWStr)]
																																					  string pathname );

	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern void SACD_SetMultiChEMfilename(
																																						 [MarshalAs(UnmanagedType.LPWStr)]
																																						 string pathname );

	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern bool SACD_ResetSttData( [MarshalAs(UnmanagedType.U1)]
																																		byte flags );

	/// <summary>
	/// mch_to_2ch is a 4-byte BOOL.
	/// </summary>
	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern void SACD_CopyChannelGroup( bool mch_to_2ch );

	/// <summary>
	/// gain crosses as an 8-byte double through R8. source_dsd_em_handle has the IntPtr type that
	/// SACD_OpenDSDIFF returns. abort follows the copy-in, copy-out rule of ref bool.
	/// </summary>
	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern bool SACD_DST_encode ( [MarshalAs(UnmanagedType.LPWStr)]
																																				 string em_filepath,
																																				 [MarshalAs(UnmanagedType.U1)]
																																				 byte no_channels,
																																				 [MarshalAs(UnmanagedType.R8)]
																																				 double gain,
																																				 IntPtr source_dsd_em_handle,
																																				 ref bool abort );

	/// <summary>
	/// Both log paths are UTF-16, and offset_in_frames is an unsigned 4-byte count.
	/// </summary>
	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern void SACD_CreateOversReport ( [MarshalAs(UnmanagedType.LPWStr)]
																																					   string overs_bin_log_filepath,
																																					   [MarshalAs(UnmanagedType.LPWStr)]
																																					   string overs_html_log_filepath,
																																					   [MarshalAs(UnmanagedType.U4)]
																																					   uint offset_in_frames );

	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern uint SACD_DSDIFFGetDiscStart( IntPtr two_channel_em_handle );
	/// <summary>
	/// Arguments are matched by position in a fixed order: the two-channel path, a BOOL, the byte
	/// frame format and a BOOL. Then come the multi-channel path and two BOOLs, with the byte disc
	/// type last.
	/// </summary>
	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern bool SACD_DSTEstimateCompressionGain ( [MarshalAs(UnmanagedType.LPWStr)]
																																					   string two_chan_em_filepath,
																																					   bool is_two_chan_em_to_be_compressed,
																																					   [MarshalAs(UnmanagedType.U1)]
																																					   byte two_chan_frame_format,
																																					   bool enable_two_chan_em_selection,
																																					   [MarshalAs(UnmanagedType.LPWStr)]
																																					   string multi_chan_em_filepath,
																																					   bool is_multi_chan_em_to_be_compressed,
																																					   bool enable_multi_chan_em_selection,
																																					   [MarshalAs(UnmanagedType.U1)]
																																					   byte disc_type );

	/// <summary>
	/// The three strings go in as UTF-16. Each ref IntPtr is a pointer to the caller's variable, so
	/// the library can place handle values in them.
	/// </summary>
	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern void SACD_ReadMasterDlg ( [MarshalAs(UnmanagedType.LPWStr)]
																																					string dsdiff_default_dir,
																																					[MarshalAs(UnmanagedType.LPWStr)]
														                             string dsdiff_file_basename,
																					[MarshalAs(UnmanagedType.LPWStr)]
																					string dsdiff_em_id,
																					ref IntPtr first_audio_session_handle,
																					ref IntPtr second_audio_session_handle); 

	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern void SACD_DeleteReadMasterDlg( IntPtr handle );
	/// <summary>
	/// Under CharSet.Ansi with no MarshalAs, file_name goes as an ANSI string. no_channels is one
	/// byte, and the start is a 4-byte value.
	/// </summary>
	[DllImport("SACD.dll", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]  public static extern bool SACD_DeinterleaveDSDIFF ( string file_name,
																																				 [MarshalAs(UnmanagedType.U1)]
																																				 byte no_channels,
																																				 [MarshalAs(UnmanagedType.U4)]
																																				 uint absolute_start_sample_in_frames );

	/// <summary>
	/// Returns a uint, the type SACD_DeinterleaveDSDIFF takes as absolute_start_sample_in_frames.
	/// </summary>
	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern uint SACD_DSDIFFGetAbsoluteStartSampleInFrames (  IntPtr formdsd_handle );

	/// <summary>
	/// filename is ANSI by the declaration's CharSet, and abort is a ref bool copied back on
	/// return.
	/// </summary>
	[DllImport("SACD.dll", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]  public static extern bool SACD_DSDIFFVerifyMaxPeak (  IntPtr formdsd_handle,
																																				  string filename,
														                                          ref bool abort );
	/// <summary>
	/// Its handle has the IntPtr type that SACD_DSDIFFGetHandleToSavChunk returns.
	/// max_peak_check_status is a 2-byte value written through a pinned pointer.
	/// </summary>
	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern bool SACD_DSDIFFGetMaxPeakCheckStatus (  IntPtr sav_chunk_handle,
				                                          ref ushort max_peak_check_status );

	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern IntPtr SACD_DSDIFFGetHandleToSavChunk(
																														 IntPtr formdsd_handle );


	/// <summary>
	/// Takes the total size as a 4-byte sector count and reports through a 4-byte BOOL.
	/// </summary>
	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern bool SACD_VerifyDiscTypeSelection(
																															 [MarshalAs(UnmanagedType.U4)]
																															 uint total_size_in_sectors );
	/// <summary>
	/// Both results come back through ref bool, each copied from a temporary 4-byte BOOL after the
	/// call.
	/// </summary>
	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern void SACD_ScanAITDrives(
																															 ref bool has_first_AIT_drive,
																															 ref bool has_second_AIT_drive );
	
	/// <summary>
	/// Both strings are sent as UTF-16.
	/// </summary>
	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern bool SACD_GenerateCDTextFile ( [MarshalAs(UnmanagedType.LPWStr)]
																																				 string file_path,
																																				 [MarshalAs(UnmanagedType.LPWStr)]
																																				 string closed_info ); 

	/// <summary>
	/// Takes the ushort flag word from SACD_DSDIFFGetTrackInfo and returns the byte track_flags
	/// that SACD_Set2ChAreaTrack and SACD_SetMultiChAreaTrack accept.
	/// </summary>
	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public static extern byte SACD_ConvertDSDIFFToSACDTrackFlags(
																																			[MarshalAs(UnmanagedType.U2)]
																																			ushort dsdiff_track_flags);

	/// <summary>
	/// appname is sent as UTF-16.
	/// </summary>
	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public extern static void SACD_SetEditAppName ( [MarshalAs(UnmanagedType.LPWStr)]
																																					 string appname );
	/// <summary>
	/// Takes no arguments and returns nothing, so the managed side gets no status from it.
	/// </summary>
	[DllImport("SACD.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]  public extern static void SACD_VerifyCM();
	}
}
