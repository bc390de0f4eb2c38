namespace MELVIFEN.wmsClases.WCFPartes {
    /// <summary>
    /// Esta enumeración se utiliza para indicarle al WCF lo que necesita hacer.
    /// Crea, actualiza o Elimina un parte dado.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Action", Namespace="http://schemas.datacontract.org/2004/07/SOLLETIX.SIR.Modelo.Partes")]
    public enum Action : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Crear = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Actualizar = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Eliminar = 2,
    }
}
