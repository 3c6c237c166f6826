/*
 * Builds the astrolabe messages, all under command 13, each subtype told apart by its gsParam
 * constant. Pack writes the header, any fields, then a zero ushort length as trailer. UnPack reads
 * the header and fields in the same order the server writes them, with protobuf payloads behind a
 * ushort length. ParseAstrolabeMessage decodes each reply into a fresh instance. It either speaks
 * a message when the result is empty or hands the command to the open AstrolabeLayer.
 */
using ProtoBuf;
using System.IO;
using dreamland;
using UnityEngine;

public class AstrolabeClientCmd
{
    /// <summary>
    /// stAstrolabe
    /// </summary>
    public class stAstrolabe : stNullClientCmd
    {

        /// <summary>
        /// Every astrolabe message shares command 13; gsParamIn selects the subtype constant.
        /// </summary>
        public stAstrolabe( byte gsParamIn )
        {
            gsCmd = 13;
            gsParam = gsParamIn;
        }

        /// <summary>
        /// 请求数据包结尾结构体unsigned short size;// void data[];
        /// </summary>
        protected void PackSize0( )
        {
            // Writes a ushort 0, the empty length of the trailing data block every request ends
            // with.
            CUtility.ushortToBytesList( 0, mData );
        }
        /// <summary>
        /// Shared by the subtypes. On decoding, horoscopy stays null when the reply carries a zero
        /// length, and the parser reads that null as a failed request.
        /// </summary>
        internal byte index;
        internal Horoscopy horoscopy;
    }

    /// <summary>
    /// 客户端请求，获得星盘点
    /// </summary>
    internal const byte GET_INFO = 1;
    /// <summary>
    /// stGetInfo
    /// </summary>
    public class stGetInfo : stAstrolabe
    {
        public stGetInfo( ) : base( GET_INFO )
        {
        }
        /// <summary>
        /// The request carries no fields, only the trailer.
        /// </summary>
        public override void Pack( )
        {
            base.Pack( );
            PackSize0( );
        }
        public override void UnPack( byte[] msg )
        {
            base.UnPack( msg );
            // The reply is a ushort length followed by that many protobuf bytes of AstrolabeSave.
            ushort size = CUtility.BytesToUshort( msg, ref unpackpos );

            // A zero length leaves astrolabeSave null; the parser then reports that the system is
            // not open and closes the layer.
            if( size == 0 )
                return;
            var vv = CUtility.BytesToBytesRef( msg, ref unpackpos, size );
            var mse = new MemoryStream( vv );
            astrolabeSave = (AstrolabeSave)Serializer.Deserialize<AstrolabeSave>( mse );
        }
        internal AstrolabeSave astrolabeSave;
    }


    /// <summary>
    /// 客户端请求，CAST_HOROSCOPE
    /// </summary>
    internal const byte CAST_HOROSCOPE = 2;
    /// <summary>
    /// stCastHoroscope
    /// </summary>
    public class stCastHoroscope : stAstrolabe
    {
        /// <summary>
        /// idx defaults to 255 when not given; instances built for decoding use the default, and
        /// UnPack overwrites index.
        /// </summary>
        public stCastHoroscope( byte idx = 255 ) : base( CAST_HOROSCOPE )
        {
            index = idx;
        }
        public override void Pack( )
        {
            base.Pack( );
            // Byte order is header, one bool (always false here), index, trailer.
            CUtility.boolToBytesList( false, mData );
            mData.Add( index );
            PackSize0( );
        }

        internal bool isNew
        {
            get;
            private set;
        }

        public override void UnPack( byte[] msg )
        {
            base.UnPack( msg );
            // The reply puts its bool first, then the index and horoscopy block that
            // ReadIndexAndHoroscopy reads.
            isNew = CUtility.BytesToBool( msg, ref unpackpos );
            ReadIndexAndHoroscopy( msg, ref unpackpos, ref index, ref horoscopy );
        }
    }

    /// <summary>
    /// Reads one index byte, then a ushort length and that many protobuf bytes. A zero length
    /// returns early and leaves horoscopy as it was, which is null on a fresh command.
    /// </summary>
    private static void ReadIndexAndHoroscopy( byte[] msg, ref int unpackpos, ref byte index, ref Horoscopy horoscopy )
    {
        index = CUtility.BytesToByte( msg, ref unpackpos );
        ushort horoscopysize = CUtility.BytesToUshort( msg, ref unpackpos );
        if( horoscopysize == 0 )
            return;
        var vv = CUtility.BytesToBytesRef( msg, ref unpackpos, horoscopysize );
        var mse = new MemoryStream( vv );
        horoscopy = (Horoscopy)Serializer.Deserialize<Horoscopy>( mse );
    }

    /// <summary>
    /// 客户端请求，CAST_HOROSCOPE_SAVE
    /// </summary>
    internal const byte CAST_HOROSCOPE_SAVE = 3;
    /// <summary>
    /// stCastHoroscopeSave
    /// </summary>
    public class stCastHoroscopeSave : stAstrolabe
    {
        public stCastHoroscopeSave( byte idx = 255 ) : base( CAST_HOROSCOPE_SAVE )
        {
            index = idx;
        }
        /// <summary>
        /// Unlike CAST_HOROSCOPE, no bool comes before the index.
        /// </summary>
        public override void Pack( )
        {
            base.Pack( );
            mData.Add( index );
            PackSize0( );
        }
        public override void UnPack( byte[] msg )
        {
            base.UnPack( msg );
            ReadIndexAndHoroscopy( msg, ref unpackpos, ref index, ref horoscopy );
        }
    }

    /// <summary>
    /// 客户端请求，CAST_HOROSCOPE_DISCARD
    /// </summary>
    internal const byte CAST_HOROSCOPE_DISCARD = 4;
    /// <summary>
    /// stCastHoroscopeDiscard
    /// </summary>
    public class stCastHoroscopeDiscard : stAstrolabe
    {
        public stCastHoroscopeDiscard( byte idx = 255 ) : base( CAST_HOROSCOPE_DISCARD )
        {
            index = idx;
        }
        public override void Pack( )
        {
            base.Pack( );
            mData.Add( index );
            PackSize0( );
        }
        public override void UnPack( byte[] msg )
        {
            base.UnPack( msg );
            // This reply carries no protobuf block: just the index byte and a success bool.
            index = CUtility.BytesToByte( msg, ref unpackpos );
            ok = CUtility.BytesToBool( msg, ref unpackpos );
        }
        internal bool ok
        {
            get;
            private set;
        }
    }


    /// <summary>
    /// 客户端请求，NEBULAR_VARIABLE
    /// </summary>
    internal const byte NEBULAR_VARIABLE = 5;
    /// <summary>
    /// stNebularVariable
    /// </summary>
    public class stNebularVariable : stAstrolabe
    {
        public stNebularVariable( byte idx = 255 ) : base( NEBULAR_VARIABLE )
        {
            index = idx;
        }
        public override void Pack( )
        {
            base.Pack( );
            mData.Add( index );
            PackSize0( );
        }
        public override void UnPack( byte[] msg )
        {
            base.UnPack( msg );
            ReadIndexAndHoroscopy( msg, ref unpackpos, ref index, ref horoscopy );
        }
    }

    /// <summary>
    /// 解析星盘系统客户端消息
    /// </summary>
    internal static bool ParseAstrolabeMessage( byte gsParamType, byte[] msg )
    {
        switch( gsParamType )
        {
            case GET_INFO:
                {
                    var cmd = new stGetInfo( );
                    cmd.UnPack( msg );
                    // With no open AstrolabeLayer, the decoded reply is dropped without any
                    // message.
                    AstrolabeLayer frameLayer = GlobalBehaviour.GetInstance.GetUILayer<AstrolabeLayer>( );
                    if( frameLayer != null )
                    {
                        if( cmd.astrolabeSave == null )
                        {
                            GlobalBehaviour.GetInstance.PlayTts( "你还没有开启星盘系统", "No astrolabe" );
                            // No save on the server side means the system is not open, so the
                            // layer closes after the spoken notice.
                            frameLayer.DestroySelf( false );
                        }
                        else
                        {
                            // The save is stored before FocusCurMenu so the refreshed menu reads
                            // the new data.
                            frameLayer._astrolabeSave = cmd.astrolabeSave;
                            frameLayer.FocusCurMenu( );
                        }
                    }
                }
                return true;
            case CAST_HOROSCOPE:
                {
                    var cmd = new stCastHoroscope( );
                    cmd.UnPack( msg );
                    // Checked before the layer lookup, so the notice is spoken even when the layer
                    // is closed.
                    if( cmd.horoscopy == null )
                    {
                        GlobalBehaviour.GetInstance.PlayTts( "占星丹不足", "No astrology pill" );
                        return true;
                    }
                    AstrolabeLayer frameLayer = GlobalBehaviour.GetInstance.GetUILayer<AstrolabeLayer>( );
                    if( frameLayer != null )
                    {
                        frameLayer.onCastHoroscopyResult( cmd );
                    }
                }
                return true;
            case CAST_HOROSCOPE_SAVE:
                {
                    var cmd = new stCastHoroscopeSave( );
                    cmd.UnPack( msg );
                    if( cmd.horoscopy == null )
                    {
                        GlobalBehaviour.GetInstance.PlayTts( "没有要保存的数据", "Nothing can be saved" );
                        return true;
                    }
                    AstrolabeLayer frameLayer = GlobalBehaviour.GetInstance.GetUILayer<AstrolabeLayer>( );
                    if( frameLayer != null )
                    {
                        frameLayer.onCastHoroscopyResultSave( cmd );
                    }
                }
                return true;
            case CAST_HOROSCOPE_DISCARD:
                {
                    var cmd = new stCastHoroscopeDiscard( );
                    cmd.UnPack( msg );
                    // Only the bool is checked; the echoed index is not used here.
                    if( !cmd.ok )
                    {
                        GlobalBehaviour.GetInstance.PlayTts( "没有临时占星结果", "Nothing can be discarded" );
                        return true;
                    }
                    GlobalBehaviour.GetInstance.PlayTts( "已丢弃临时占星结果", "Discarded" );
                }
                return true;
            case NEBULAR_VARIABLE:
                {
                    var cmd = new stNebularVariable( );
                    cmd.UnPack( msg );
                    if( cmd.horoscopy == null )
                    {
                        GlobalBehaviour.GetInstance.PlayTts( "星云不足", "Need more nebulars" );
                        return true;
                    }
                    AstrolabeLayer frameLayer = GlobalBehaviour.GetInstance.GetUILayer<AstrolabeLayer>( );
                    if( frameLayer != null )
                    {
                        frameLayer.onNebularVariableResult( cmd );
                    }
                }
                return true;
        }
        // Reached only by a subtype with no case above.
        Debug.LogWarning( "没处理的星盘消息" + gsParamType + ",len=" + msg.Length );
        return false;
    }
}
