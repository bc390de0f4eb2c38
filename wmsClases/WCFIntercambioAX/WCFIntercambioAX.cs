namespace MELVIFEN.wmsClases.WCFIntercambioAX {
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Empresa", Namespace="http://schemas.datacontract.org/2004/07/SOLLETIX.SIR.Modelo.Axapta")]
    public enum Empresa : int {
        
        [System.Runtime.Serialization.EnumMember()]
        FLI = 0,
        
        [System.Runtime.Serialization.EnumMember()]
        FTR = 1,
        
        [System.Runtime.Serialization.EnumMember()]
        AOE = 2,
        
        [System.Runtime.Serialization.EnumMember()]
        VAS = 3,
        
        [System.Runtime.Serialization.EnumMember()]
        IFW = 4,
        
        [System.Runtime.Serialization.EnumMember()]
        DAT = 5,
        
        [System.Runtime.Serialization.EnumMember()]
        solletix = 6,
        
        [System.Runtime.Serialization.EnumMember()]
        FCV = 7,
        
        [System.Runtime.Serialization.EnumMember()]
        MELVIFEN = 8,
        
        [System.Runtime.Serialization.EnumMember()]
        FHI = 9,
        
        [System.Runtime.Serialization.EnumMember()]
        FHP = 10,
        
        [System.Runtime.Serialization.EnumMember()]
        LOH = 11,
        
        [System.Runtime.Serialization.EnumMember()]
        VFH = 12,
        
        [System.Runtime.Serialization.EnumMember()]
        MTR = 13,
        
        [System.Runtime.Serialization.EnumMember()]
        AOF = 14,
        
        [System.Runtime.Serialization.EnumMember()]
        RFH = 15,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="EstatusSolicitud", Namespace="http://schemas.datacontract.org/2004/07/SOLLETIX.SIR.Modelo.Axapta")]
    public enum EstatusSolicitud : byte {
        
        [System.Runtime.Serialization.EnumMember()]
        Pendiente = 0,
        
        [System.Runtime.Serialization.EnumMember()]
        Enviado = 1,
        
        [System.Runtime.Serialization.EnumMember()]
        Facturado = 2,
        
        [System.Runtime.Serialization.EnumMember()]
        Refacturar = 3,
    }
}
