namespace nPodpis.CYLETOR {
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="CYLETOR_PP", ConfigurationName="CYLETOR.CYLETOR_PPSoap")]
    public interface CYLETOR_PPSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="CYLETOR_PP/prox", ReplyAction="*")]
        nPodpis.CYLETOR.proxResponse prox(nPodpis.CYLETOR.proxRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="CYLETOR_PP/prox", ReplyAction="*")]
        System.IAsyncResult Beginprox(nPodpis.CYLETOR.proxRequest request, System.AsyncCallback callback, object asyncState);
        
        nPodpis.CYLETOR.proxResponse Endprox(System.IAsyncResult result);
    }
}
