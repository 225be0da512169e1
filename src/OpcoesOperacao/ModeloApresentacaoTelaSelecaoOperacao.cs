/*
 * Backs the operation selection screen. Six bindable commands each push a different screen through
 * the navigation controller, and a seventh pops this screen. Each push asks its injected factory
 * for a presenter at the moment the button is pressed. Only the fixed-rate dose screen also gets
 * input: a two-entry array of controller type identities, built once in the constructor and shared
 * by every push. Commands are held in change-notifying properties so bindings see them when the
 * constructor assigns them, and the screen's run hooks do nothing.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer.PonteHVeiculoGuia;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.TiposAplicacao;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposControlador.Dados;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer.OpcoesOperacao
{
    public class ModeloApresentacaoTelaSelecaoOperacao : PresentationModelBase<Void, Void>
    {
        /// <summary>
        /// This is the only factory whose presenter takes input; it expects the controller identity
        /// array that FuncaoBtnConfigDose passes.
        /// </summary>
        private readonly Factory<PresenterBase<ModeloApresentacaoDoseTaxaFixaPonteHVeiculoGuia,
            IdentidadeTipoControlador[], Void>> fabricaApresentacaoDoseTaxaFixa;

        private readonly Factory<PresenterBase<ModeloApresentacaoConfiguracaoTanquePonteHVeiculoGuia, Void, Void>>
            fabricaApresentacaoConfiguracaoTanque;

        private readonly Factory<PresenterBase<ModeloApresentacaoTesteDeCalibracaoPonteHVeiculoGuia, Void, Void>>
            fabricaApresentacaoTesteCalibracao;

        private readonly Factory<PresenterBase<ModeloApresentacaoOperacaoPonteHVeiculoGuia, Void, Void>>
            fabricaApresentacaoSimulacaoTrabalho;

        private readonly Factory<PresenterBase<ModeloApresentacaoListaDeAlarmes, Void, Void>>
            fabricaApresentacaoListaDeAlarmes;

        private readonly Factory<PresenterBase<ModeloApresentacaoSistemaInformacaoPonteHVeiculoGuia, Void, Void>>
            fabricaApresentacaoInformacaoDoSistema;

        /// <summary>
        /// Built in the constructor and never reassigned afterwards; the same two-entry array is
        /// passed on each dose-screen push.
        /// </summary>
        private IdentidadeTipoControlador[] identidadesTiposControlador;

        private readonly NavigationController navigationController;

        /// <summary>
        /// Backing fields for the command properties below; each stays null until the constructor
        /// assigns its property.
        /// </summary>
        private ICommand comandoVoltar;
        private ICommand comandoConfigDose;
        private ICommand comandoConfigTanque;
        private ICommand comandoTesteCalibracao;
        private ICommand comandoSimularTrabalho;
        private ICommand comandoListaDeAlarmes;
        private ICommand comandoInformacaoSistema;

        public ModeloApresentacaoTelaSelecaoOperacao(NavigationController navigationController,
            Factory<PresenterBase<ModeloApresentacaoDoseTaxaFixaPonteHVeiculoGuia, IdentidadeTipoControlador[], Void>>
                fabricaApresentacaoDoseTaxaFixa,
            Factory<PresenterBase<ModeloApresentacaoConfiguracaoTanquePonteHVeiculoGuia, Void, Void>>
                fabricaApresentacaoConfiguracaoTanque,
            Factory<PresenterBase<ModeloApresentacaoTesteDeCalibracaoPonteHVeiculoGuia, Void, Void>>
                fabricaApresentacaoTesteCalibracao,
            Factory<PresenterBase<ModeloApresentacaoOperacaoPonteHVeiculoGuia, Void, Void>>
                fabricaApresentacaoSimulacaoTrabalho,
            Factory<PresenterBase<ModeloApresentacaoListaDeAlarmes, Void, Void>> fabricaApresentacaoListaDeAlarmes,
            Factory<PresenterBase<ModeloApresentacaoSistemaInformacaoPonteHVeiculoGuia, Void, Void>>
                fabricaApresentacaoInformacaoDoSistema)
        {
            this.navigationController = navigationController;
            this.fabricaApresentacaoDoseTaxaFixa = fabricaApresentacaoDoseTaxaFixa;
            this.fabricaApresentacaoConfiguracaoTanque = fabricaApresentacaoConfiguracaoTanque;
            this.fabricaApresentacaoTesteCalibracao = fabricaApresentacaoTesteCalibracao;
            this.fabricaApresentacaoSimulacaoTrabalho = fabricaApresentacaoSimulacaoTrabalho;
            this.fabricaApresentacaoListaDeAlarmes = fabricaApresentacaoListaDeAlarmes;
            this.fabricaApresentacaoInformacaoDoSistema = fabricaApresentacaoInformacaoDoSistema;
            // Assigning through the properties instead of the backing fields raises a change
            // notification for each. The field is still null, so Equals(null, command) is false
            // and OnPropertyChanged runs once per command, seven times in all.
            ComandoVoltar = new SynchronizedCommand(FuncaoVoltar, SynchronizationBehavior.BeginInvoke, true);
            ComandoConfigDose =
                new SynchronizedCommand(FuncaoBtnConfigDose, SynchronizationBehavior.BeginInvoke, true);
            ComandoConfigTanque =
                new SynchronizedCommand(FuncaoBtnConfigTanque, SynchronizationBehavior.BeginInvoke, true);
            ComandoTesteCalibracao =
                new SynchronizedCommand(FuncaoBtnTesteCalibracao, SynchronizationBehavior.BeginInvoke, true);
            ComandoSimularTrabalho =
                new SynchronizedCommand(FuncaoBtnSimularTrabalho, SynchronizationBehavior.BeginInvoke, true);
            ComandoListaDeAlarmes =
                new SynchronizedCommand(FuncaoBtnListaDeAlarmes, SynchronizationBehavior.BeginInvoke, true);
            ComandoInformacaoSistema =
                new SynchronizedCommand(FuncaoBtnInformacaoSistema, SynchronizationBehavior.BeginInvoke, true);
            // The array has a fixed size of two. Index 0 is built from
            // FabricaIdentidadeTipoAplicacao.Pulverizacao and index 1 from
            // FabricaIdentidadeTipoAplicacao.Veiculo, and the dose screen receives them in that
            // order.
            identidadesTiposControlador = new IdentidadeTipoControlador[2];
            identidadesTiposControlador[0] =
                new IdentidadeTipoControlador(FabricaIdentidadeTipoAplicacao.Pulverizacao, 2);
            identidadesTiposControlador[1] = new IdentidadeTipoControlador(FabricaIdentidadeTipoAplicacao.Veiculo, 1);
        }

        public ICommand ComandoVoltar
        {
            get => comandoVoltar;

            set
            {
                // Skips both the store and the notification when the same command is set again, so
                // bindings are not refreshed when nothing changed. Equals here is the static
                // object.Equals, which also accepts a null on either side.
                if (Equals(comandoVoltar, value)) return;
                comandoVoltar = value;
                // The string must match the property name exactly, or bindings to ComandoVoltar
                // will not see the update; the same holds for each setter below.
                OnPropertyChanged("ComandoVoltar");
            }
        }

        public ICommand ComandoConfigDose
        {
            get => comandoConfigDose;

            set
            {
                if (Equals(comandoConfigDose, value)) return;
                comandoConfigDose = value;
                OnPropertyChanged("ComandoConfigDose");
            }
        }

        public ICommand ComandoConfigTanque
        {
            get => comandoConfigTanque;

            set
            {
                if (Equals(comandoConfigTanque, value)) return;
                comandoConfigTanque = value;
                OnPropertyChanged("ComandoConfigTanque");
            }
        }

        public ICommand ComandoTesteCalibracao
        {
            get => comandoTesteCalibracao;

            set
            {
                if (Equals(comandoTesteCalibracao, value)) return;
                comandoTesteCalibracao = value;
                OnPropertyChanged("ComandoTesteCalibracao");
            }
        }

        public ICommand ComandoSimularTrabalho
        {
            get => comandoSimularTrabalho;

            set
            {
                if (Equals(comandoSimularTrabalho, value)) return;
                comandoSimularTrabalho = value;
                OnPropertyChanged("ComandoSimularTrabalho");
            }
        }

        public ICommand ComandoListaDeAlarmes
        {
            get => comandoListaDeAlarmes;

            set
            {
                if (Equals(comandoListaDeAlarmes, value)) return;
                comandoListaDeAlarmes = value;
                OnPropertyChanged("ComandoListaDeAlarmes");
            }
        }

        public ICommand ComandoInformacaoSistema
        {
            get => comandoInformacaoSistema;

            set
            {
                if (Equals(comandoInformacaoSistema, value)) return;
                comandoInformacaoSistema = value;
                OnPropertyChanged("ComandoInformacaoSistema");
            }
        }

        /// <summary>
        /// Finishing does no work; returning Task.CompletedTask lets the base class continue
        /// without awaiting anything.
        /// </summary>
        protected override Task OnRunFinishing()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// The Void input carries nothing and is ignored; nothing is loaded before the screen runs.
        /// </summary>
        protected override Task OnRunStarting(Void input)
        {
            return Task.CompletedTask;
        }

        private async void FuncaoVoltar()
        {
            // Passes this model itself to identify which screen the controller pops.
            await navigationController.PopAsync(this).WithSync();
        }


        private async void FuncaoBtnConfigDose()
        {
            // Uses the two-type-argument PushAsync so the identity array reaches the dose
            // presenter as its input; the argument is the field's array instance, with no copy
            // made here.
            await navigationController.PushAsync<ModeloApresentacaoDoseTaxaFixaPonteHVeiculoGuia,
                IdentidadeTipoControlador[]>(
                fabricaApresentacaoDoseTaxaFixa.Create(), identidadesTiposControlador).WithSync();
        }

        private async void FuncaoBtnConfigTanque()
        {
            // This handler and the ones after it follow one pattern: call Create on the factory at
            // press time and push the result under the matching model type, with no input.
            await navigationController.PushAsync<ModeloApresentacaoConfiguracaoTanquePonteHVeiculoGuia>(
                fabricaApresentacaoConfiguracaoTanque.Create()).WithSync();
        }

        private async void FuncaoBtnTesteCalibracao()
        {
            await navigationController.PushAsync<ModeloApresentacaoTesteDeCalibracaoPonteHVeiculoGuia>(
                fabricaApresentacaoTesteCalibracao.Create()).WithSync();
        }

        /// <summary>
        /// Pushes ModeloApresentacaoOperacaoPonteHVeiculoGuia even though the command and factory
        /// are named for work simulation; the generic model type decides which screen is pushed.
        /// </summary>
        private async void FuncaoBtnSimularTrabalho()
        {
            await navigationController.PushAsync<ModeloApresentacaoOperacaoPonteHVeiculoGuia>(
                fabricaApresentacaoSimulacaoTrabalho.Create()).WithSync();
        }

        private async void FuncaoBtnListaDeAlarmes()
        {
            await navigationController.PushAsync<ModeloApresentacaoListaDeAlarmes>(fabricaApresentacaoListaDeAlarmes.Create()).WithSync();
        }

        private async void FuncaoBtnInformacaoSistema()
        {
            await navigationController.PushAsync<ModeloApresentacaoSistemaInformacaoPonteHVeiculoGuia>(
                fabricaApresentacaoInformacaoDoSistema.Create()).WithSync();
        }
    }
}
