namespace EBOX
{
    /// <summary>
    /// No member has the value 0.
    /// </summary>
    public enum eFrameSource
    {
        COMSTANDARDFRAME = 1,  //串口标准帧
        COMFREEFRAME = 2,           //串口自由帧
        NETSTANDARDFRAME = 3,       //网络标准帧
        NETFREEFRAME = 4,           //网络自由帧
        LOCALFRAME = 5,
    };

    /// <summary>
    /// 17 to 19 have no name. Free frame is 20, the same value as in eComProtocol.
    /// </summary>
    public enum eNetProtocol
    {
        MODBUSTCP = 0,          //MODBUS TCP协议
        OMRONFINS = 1,           //欧姆龙TCP协议
        S7200 = 2,              //SIMENS S7-200
        S7300 = 3,              //SIMENS S7-300
        S7400 = 4,              //SIMENS S7-400
        S71200 = 5,              //SIMENS S7-1200
        S71500 = 6,              //SIMENS S7-1500
        MC2E71OF30 = 7,//三菱2E1
        MC2FXOF30 = 8,//三菱FX 2E0
        NetSXMewtocol = 9,//松下
        MC2E71OF30BINARY =10,//三菱2e1 binary
        NETFATEK = 11,//富士
        MC2FXOF30BINARY = 12,//三菱FX2E0 binary
        OMRONFINSUDP = 13, //欧姆龙UDP

        //tcp自由协议
        FANUC =14,      //FANUC发那科
        XMZNUMCTR =15,//数控
        OPCUA = 16,

        NETFREE = 20,            //自由帧


    }
    /// <summary>
    /// 13 to 19 have no name. Free frame is 20, the same value as in eNetProtocol.
    /// </summary>
    public enum eComProtocol
    {
        JSJOF30 = 0,               //计算机链接协议OF-30协议
        JSJLINKOF30 = 1,          //计算机之间连接
        XMZPPI = 2,               //西门子PPI协议
        MODBUSRTU = 3,          //MODBUS RTU协议
        OMRONHostlink = 4,        //欧姆龙Hostlink
        SXMewtocol = 5,          //松下Mewtocol协议
        MC24OF30 = 6,//三菱1e4 MC协议0F30
        FATEK = 7,               //富士协议
        MEMODBUS = 8,          //MODBUS ASCII协议
        COMPOWAYF = 9,           //欧姆龙ECON/COMPWAY-F
        XMZPPIS200 = 10,      //西门子PPI协议205
        XMZMPI = 11,      //西门子MPI

        ES660 = 12, //华为
        COMFREE = 20,            //自由帧
    }

    //帧列表类型，与GetDataItem的编号相同
    public enum ELISTTYPE
    {
        ELST_MAIN_COM1 = 1,
        ELST_MAIN_COM2 = 2,
        ELST_MAIN_NET1 = 3,
        ELST_MAIN_NET2 = 4,
    }

    //端口工作模式：主，从，监听
    public enum EMODE
    {
        EM_NORMAL = 0,
        EM_FORWORD = 1,
        EM_LISTEN = 2,
    }

    //帧状态：读，写
    public enum EFRAMESTATUS
    {
        EFS_NO = 0,
        EFS_OK = 1,
    }

    public enum ELISTENMODE
    {
        ELSM_PASSIVE = 1,
        ELSM_INITIATIVE = 2,
    }

    //DataInfo.nFrameType：常量，数据，校验
    public enum EFRAMETYPE
    {
        EFT_NORMAL = 0,
        EFT_ARRAY = 1,
        EFT_FUNC = 2,
    }

    public enum EDATAFLOW
    {
        EDF_SEND = 0,
        EDF_RECEIVE = 1,
    }

    //自由帧的数据类型
    public enum EFRAMEDATATYPE
    {
        EFT_FREE = 0,
    }

    public enum EHANDPROTOCOLFLAG
    {
        EHP_FALSE = 0,
        EHP_TRUE = 1,
    }

    public enum EFRAMESTEPDEF
    {
        EFSD_NONE = 0,
    }

    //帧规则错误，存于nErrorFlag，报表中大于等于1为错误帧
    public enum EFRAMERLEUSERR
    {
        EREE_SENDATTRNONMAX = 1,
        EREE_SENDATTRLESS = 2,
        EREE_ECCATTRNUMERR = 3,
        EREE_RCVATTRNONMAX = 4,
        EREE_RCVATTRLESS = 5,
        EREE_RCVECCATTRNUMERR = 6,
        EREE_SENDATTRNUMERR = 7,
    }

    //主界面帧列表，与eFrameSource相同
    public enum MainTabIndex
    {
        COM = 1,
        FCOM = 2,
        NET = 3,
        FNET = 4,
        LOCA = 5,
    }

    //DataSetWin的页，与DataInfo.nFrameType相同
    public enum FRAMESET
    {
        CONSTSET = 0,
        DATASET = 1,
        CRCSET = 2,
    }

    //JSON数据类型
    public enum eIOnType
    {
        eINT16 = 1,
        eINT32 = 2,
        eFLOAT = 3,
        eSTRING = 4,
        eBOOL = 5,
        eINT64 = 6,
    }

    //网口标准协议帧方向：读，写
    public enum FrameFlag
    {
        FLAG_READ = 0,
        FLAG_WRITE = 1,
    }

    //网口工作模式：主动(客户端)，被动(服务器)，监听
    public enum NetMode
    {
        ClientMode = 0,
        ServerMode = 1,
        PassMode = 2,
    }

    //网口标准协议号，与m_sNetProtocol及协议下拉框序号相同
    public enum PlcProtocal
    {
        NET_MODBUS = 0,         //MODBUS TCP
        NET_OMRON = 1,          //欧姆龙Fins
        NET_SIEMENS = 2,        //西门子S7-200
        NET_SIEMENSXP = 3,      //西门子S7-300
        NET_SIEMENSLX = 4,      //西门子S7-400
        NET_UNGENIUS = 5,       //西门子S7-1200
        NET_SIEMENSCN = 6,      //西门子S7-1500
        NET_MITSUBISHIQ = 7,    //Q系列三菱MC ASCII
        NET_MITSUBISHIFX = 8,   //FX3U三菱MC ASCII
        NET_PANASONIC = 9,      //松下Mewtocol
        NET_MITSUBISHIQ4E = 10, //Q系列三菱MC Binary
        NET_MITSUBISHI = 11,    //永宏Fatek
        NET_MITSUBISHIFX4E = 12,//FX3U三菱MC Binary
        NET_OMRONCM = 13,       //欧姆龙FinsUDP
        NET_TOSHIBA = 14,       //FANUC
        NET_SIEMENSSW = 15,     //西门子数控
        NET_REX = 16,           //OPCUA
    }
}
