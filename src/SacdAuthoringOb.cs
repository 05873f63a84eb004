namespace sacd_authoring_app
{
using System;

/// <summary>
///	The authoring project that a .cmc file holds: save_configuration writes it and on_load_project
///	reads it back through ProjectFileBinder.
/// </summary>
[Serializable]
public class SacdAuthoringOb
	{
	public string	m_2ch_em_filepath = "";
	public string	m_mch_em_filepath = "";
	public string	m_stt_filepath = "";
	public bool		m_hybrid_disc;
	/// <summary>
	/// CM_SINGLE_DISC_TYPE, CM_HYBRID_DISC_TYPE or CM_DUAL_DISC_TYPE.
	/// </summary>
	public byte		m_disc_type;
	/// <summary>
	/// FORMAT_DST_ENCODED, FORMAT_3_IN_14 or FORMAT_3_IN_16.
	/// </summary>
	public byte		m_frame_format;
	}
}
