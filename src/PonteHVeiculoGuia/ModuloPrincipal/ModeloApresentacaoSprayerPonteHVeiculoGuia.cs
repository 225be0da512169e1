/*
 * Holds the injected message bus, dialog service, navigation controller, synchronization context
 * and the two application controller models, and exposes each as a read-only public property. It
 * defines no commands, and its run hooks do nothing. Any use of these services happens through the
 * properties rather than through this class's own code.
 */
using System.Threading;
using System.Threading.Tasks;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Controladores.ModeloAplicacao.Pulverizacao;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.ModeloAplicacaoControlador;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer.PonteHVeiculoGuia.ModuloPrincipal
{
    public class ModeloApresentacaoSprayerPonteHVeiculoGuia : PresentationModelBase<Void, Void>
    {
        public ModeloApresentacaoSprayerPonteHVeiculoGuia(Bus bus, 
            MessageDialog messageDialog, 
            NavigationController navigationController,
            SynchronizationContext synchronizationContext,
            ModeloAplicacaoControladorPulverizacaoPonteH modeloAplicacaoControladorPulverizacaoPonteH,
            ModeloAplicacaoControladorVeiculoGuia modeloAplicacaoControladorVeiculoGuia)
        {
            // Values are stored as given with no null checks, so a null argument only surfaces
            // when a caller uses the property.
            Bus = bus;
            MessageDialog = messageDialog;
            NavigationController = navigationController;
            SynchronizationContext = synchronizationContext;
            ModeloAplicacaoControladorPulverizacaoPonteH = modeloAplicacaoControladorPulverizacaoPonteH;
            ModeloAplicacaoControladorVeiculoGuia = modeloAplicacaoControladorVeiculoGuia;
        }

        public Bus Bus { get; }
        
        public MessageDialog MessageDialog { get; }
        public NavigationController NavigationController { get; }
        public SynchronizationContext SynchronizationContext { get; }
        public ModeloAplicacaoControladorPulverizacaoPonteH ModeloAplicacaoControladorPulverizacaoPonteH { get; }
        public ModeloAplicacaoControladorVeiculoGuia ModeloAplicacaoControladorVeiculoGuia { get; }

        protected override Task OnRunFinishing()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// The input is Void and is ignored; the screen starts without loading anything.
        /// </summary>
        protected override Task OnRunStarting(Void input)
        {
            return Task.CompletedTask;
        }
    }
}
