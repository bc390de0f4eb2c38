namespace MELVIFEN.wmsClases.WCFPartes {
    /// <summary>
    /// Esta enumeración te sirve para llevar a cabo las consultas a la base de
    /// datos de Partes. De aquí depende por cuál campo de la clase Parte será
    /// consultada.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="TipoBusqueda", Namespace="http://schemas.datacontract.org/2004/07/SOLLETIX.SIR.Modelo.Partes")]
    public enum TipoBusqueda : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Parte = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Fraccion = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Descripcion = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PaisOrigen = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Cliente = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Proveedor = 5,
    }
}
