using UnityEngine;
using System.Text;

/**
 * ScenarioImageLoadQueueクラスのデバック向け内部更新状態を出力するためのクラス
 */
public class ImageLogger
{
	private StringBuilder m_builder;

	/**
	 * Constructor
	 * デバック用データを保管する文字列バッファを確保
	 */
	public ImageLogger()
	{
		// Reserves about one million characters up front, so appending large debug traces rarely
		// causes reallocation.
		m_builder = new StringBuilder( 1000000 );
	}

	/**
	 * Append
	 * @param s 保管する文字列
	 */
	public void Append( string s )
	{
		// Each entry ends with a line feed, so a later Dump prints one entry per line.
		m_builder.Append( s ).Append( "\n" );
	}

	/**
	 * AppenFormat
	 * @param s     保管する文字列
	 * @param args  引数
	 */
	public void AppenFormat( string s, params object[] args )
	{
		m_builder.AppendFormat( s, args ).Append( "\n" );
	}

	/**
	 * Clear
	 * バッファ長を0に設定
	 */
	public void Clear()
	{
		// Setting Length to 0 keeps the reserved capacity for reuse instead of allocating a new
		// buffer.
		m_builder.Length = 0;
	}

	/**
	 * Dump
	 * 現在までに保管した文字列のDebug.Log出力表示
	 */
	public void Dump()
	{
		Debug.Log( m_builder.ToString() );
	}

	/**
	 * Dump
	 * 現在までに保管した文字列を指定タイトル文字列と共にDebug.Log出力表示
	 * @param logtitle Debug.Logに表示するタイトル用文字列
	 */
	public void Dump( string logtitle )
	{
		Debug.Log( logtitle + m_builder.ToString() );
	}

	/**
	 * DumpForError
	 * 現在までに保管した文字列のDebug.LogError出力表示
	 */
	public void DumpForError()
	{
		Debug.LogError( m_builder.ToString() );
	}
}
