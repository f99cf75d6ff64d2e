namespace LORREVEX.Options
{
    /// <summary>
    /// The device types of the device list, each the list text without "/" and spaces.
    /// </summary>
    public enum PowerSupplyType
    {
        Toellner8805viaNI488,
        Toellner887xviaRS232,
        Toellner8952viaRS232,
        GossenSSP120240320viaRS232,
        VellemanPS3005D,
        AgilentE3632AviaRS232,
        AgilentE3632AviaNI488,
        AgilentE3632AviaIEC,
        AgilentE3634AviaNI488,
        AgilentE3634AviaIEC,
        AgilentE3634AviaRS232,
        AgilentE3640AviaRS232,
        AgilentE3649AviaRS232,
        AgilentN6700BviaNI488,
        AgilentN6700BviaIEC,
        LambdaviaRS232,
        Userimplentedpowersupply
    }
}
