/*
 * A menu model for installation settings, whose commands each push one configuration presenter
 * onto the shared NavigationController. It receives an application identity and an array of
 * controller-type identities as run input. The constructor fills in defaults that OnRunStarting
 * replaces. Each command builds a new presenter from its stored factory on every press. The GPS
 * screen gets a tuple of the application identity and the first controller type. The sections
 * screen gets the whole array, and the other screens get no input. The back command pops this
 * model.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Solribex.FrameworkLib.Presentation.View;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarControladores;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.Aplicativos;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.TiposAplicacao;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Configuracao.Veiculo;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Aplicativos.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposControlador.Dados;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer.OpcoesInstalacao
{
    public class ModeloApresentacaoTelaSelecaoInstalacao : PresentationModelBase<Tuple<IdentidadeAplicativo, IdentidadeTipoControlador[]>, Void>
    {
        private readonly NavigationController navigationController;
        /// <summary>
        /// Factories are stored rather than presenter instances, so every button press creates and
        /// pushes a new presenter.
        /// </summary>
        private readonly Factory<PresenterBase<Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Configuracao.Veiculo.ModeloApresentacaoConfiguracaoVeiculoVeiculo, Void, Void>>
            fabricaApresentacaoConfiguracaoVeiculoVeiculo;
        private readonly Factory<PresenterBase<ModeloApresentacaoTelaSelecaoConfiguracaoGps, Tuple<IdentidadeAplicativo, IdentidadeTipoControlador>, Void>>
            fabricaApresentacaoTelaSelecaoConfiguracaoGps;
        private readonly Factory<PresenterBase<PonteHVeiculoGuia.ModeloApresentacaoSistemaConfiguracaoValvulaPonteHVeiculoGuia, Void, Void>>
            fabricaApresentacaoSistemaConfiguracaoValvula;
        private readonly Factory<PresenterBase<Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Configuracao.Veiculo.ModeloApresentacaoConfiguracaoBarraDeLuzVeiculo, Void, Void>>
            fabricaApresentacaoConfiguracaoBarraDeLuzVeiculo;
        private readonly Factory<PresenterBase<ModeloApresentacaoConfiguracaoSecao, IdentidadeTipoControlador[], Void>>
            fabricaApresentacaoConfiguracaoSecao;
        private readonly Factory<PresenterBase<PonteHVeiculoGuia.ModeloApresentacaoConfigurarTanquePonteHVeiculoGuia, Void, Void>>
            fabricaApresentacaoConfigurarTanque;
        /// <summary>
        /// Holds the constructor default until OnRunStarting overwrites it with the run input.
        /// </summary>
        private IdentidadeAplicativo identidadeAplicativo;
        /// <summary>
        /// Index 0 is read by the GPS command and the whole array goes to the sections screen, so
        /// code that reorders or shortens this array changes what both screens receive.
        /// </summary>
        private IdentidadeTipoControlador[] identidadesTiposControlador;
        /// <summary>
        /// Backing fields for the command properties below, and each is written only through its
        /// property setter.
        /// </summary>
        private ICommand _ComandoVoltar;
        private ICommand _BtnConfigVeiculo;
        private ICommand _BtnConfigGps;
        private ICommand _BtnConfigSecoes;
        private ICommand _BtnConfigBarraDeLuz;
        private ICommand _BtnConfigTanque;
        private ICommand _BtnConfigAplicativo;

        public ModeloApresentacaoTelaSelecaoInstalacao(NavigationController navigationController,
            Factory<PresenterBase<Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Configuracao.Veiculo.ModeloApresentacaoConfiguracaoVeiculoVeiculo, Void, Void>>
                fabricaApresentacaoConfiguracaoVeiculoVeiculo,
            Factory<PresenterBase<ModeloApresentacaoTelaSelecaoConfiguracaoGps, Tuple<IdentidadeAplicativo, IdentidadeTipoControlador>, Void>>
                fabricaApresentacaoTelaSelecaoConfiguracaoGps,
            Factory<PresenterBase<PonteHVeiculoGuia.ModeloApresentacaoSistemaConfiguracaoValvulaPonteHVeiculoGuia, Void, Void>> fabricaApresentacaoSistemaConfiguracaoValvula,
            Factory<PresenterBase<Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Configuracao.Veiculo.ModeloApresentacaoConfiguracaoBarraDeLuzVeiculo, Void, Void>>
                fabricaApresentacaoConfiguracaoBarraDeLuzVeiculo,
            Factory<PresenterBase<ModeloApresentacaoConfiguracaoSecao, IdentidadeTipoControlador[], Void>> fabricaApresentacaoConfiguracaoSecao,
            Factory<PresenterBase<PonteHVeiculoGuia.ModeloApresentacaoConfigurarTanquePonteHVeiculoGuia, Void, Void>> fabricaApresentacaoConfigurarTanque)
        {
            this.navigationController = navigationController;
            this.fabricaApresentacaoConfiguracaoVeiculoVeiculo = fabricaApresentacaoConfiguracaoVeiculoVeiculo;
            this.fabricaApresentacaoTelaSelecaoConfiguracaoGps = fabricaApresentacaoTelaSelecaoConfiguracaoGps;
            this.fabricaApresentacaoSistemaConfiguracaoValvula = fabricaApresentacaoSistemaConfiguracaoValvula;
            this.fabricaApresentacaoConfiguracaoBarraDeLuzVeiculo = fabricaApresentacaoConfiguracaoBarraDeLuzVeiculo;
            this.fabricaApresentacaoConfiguracaoSecao = fabricaApresentacaoConfiguracaoSecao;
            this.fabricaApresentacaoConfigurarTanque = fabricaApresentacaoConfigurarTanque;

            // These assignments go through the property setters, so each one raises a
            // property-change notification during construction.
            ComandoVoltar = new SynchronizedCommand(Voltar);
            BtnConfigVeiculo = new SynchronizedCommand(FuncaoBtnConfigVeiculo);
            BtnConfigGps = new SynchronizedCommand(FuncaoBtnConfigGps);
            BtnConfigSecoes = new SynchronizedCommand(FuncaoBtnConfigSecoes);
            BtnConfigBarraDeLuz = new SynchronizedCommand(FuncaoBtnConfigBarraDeLuz);
            BtnConfigTanque = new SynchronizedCommand(FuncaoBtnConfigTanque);
            // The button named for the application opens the valve-system configuration presenter
            // (see FuncaoBtnConfigAplicativo).
            BtnConfigAplicativo = new SynchronizedCommand(FuncaoBtnConfigAplicativo);

            // Defaults used if commands run before OnRunStarting: the Sprayer identity and a
            // two-element array, spraying with 2 at index 0 and vehicle with 1 at index 1.
            identidadeAplicativo = FabricaIdentidadeAplicativo.Sprayer;
            identidadesTiposControlador = new IdentidadeTipoControlador[2];
            identidadesTiposControlador[0] = new IdentidadeTipoControlador(FabricaIdentidadeTipoAplicacao.Pulverizacao, 2);
            identidadesTiposControlador[1] = new IdentidadeTipoControlador(FabricaIdentidadeTipoAplicacao.Veiculo, 1);
        }

        public ICommand ComandoVoltar
        {
            get => _ComandoVoltar;
            set
            {
                // The static object Equals returns true for the same reference or for two nulls,
                // so reassigning the current command raises no notification.
                if (Equals(_ComandoVoltar, value))
                {
                    return;
                }

                _ComandoVoltar = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Same guard-then-notify pattern as ComandoVoltar, which each remaining command property
        /// repeats.
        /// </summary>
        public ICommand BtnConfigVeiculo
        {
            get => _BtnConfigVeiculo;
            set
            {
                if (Equals(_BtnConfigVeiculo, value))
                {
                    return;
                }

                _BtnConfigVeiculo = value;
                OnPropertyChanged();
            }
        }

        public ICommand BtnConfigGps
        {
            get => _BtnConfigGps;
            set
            {
                if (Equals(_BtnConfigGps, value))
                {
                    return;
                }

                _BtnConfigGps = value;
                OnPropertyChanged();
            }
        }

        public ICommand BtnConfigSecoes
        {
            get => _BtnConfigSecoes;
            set
            {
                if (Equals(_BtnConfigSecoes, value))
                {
                    return;
                }

                _BtnConfigSecoes = value;
                OnPropertyChanged();
            }
        }

        public ICommand BtnConfigBarraDeLuz
        {
            get => _BtnConfigBarraDeLuz;
            set
            {
                if (Equals(_BtnConfigBarraDeLuz, value))
                {
                    return;
                }

                _BtnConfigBarraDeLuz = value;
                OnPropertyChanged();
            }
        }

        public ICommand BtnConfigTanque
        {
            get => _BtnConfigTanque;
            set
            {
                if (Equals(_BtnConfigTanque, value))
                {
                    return;
                }

                _BtnConfigTanque = value;
                OnPropertyChanged();
            }
        }

        public ICommand BtnConfigAplicativo
        {
            get => _BtnConfigAplicativo;
            set
            {
                if (Equals(_BtnConfigAplicativo, value))
                {
                    return;
                }

                _BtnConfigAplicativo = value;
                OnPropertyChanged();
            }
        }

        protected override Task OnRunFinishing()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Replaces both defaults with the run input. A null tuple throws here, and the array is
        /// kept by reference, so it is shared with the caller and later with the sections screen.
        /// </summary>
        protected override Task OnRunStarting(Tuple<IdentidadeAplicativo, IdentidadeTipoControlador[]> input)
        {
            identidadeAplicativo = input.Item1;
            // If Item2 is empty, this assignment still succeeds, but the GPS command later throws
            // when it reads index 0.
            identidadesTiposControlador = input.Item2;
            return Task.CompletedTask;
        }

        private async void Voltar()
        {
            // Passes this model to PopAsync, as the data-selection screen does for its back
            // command.
            await navigationController.PopAsync(this).WithSync();
        }

        private async void FuncaoBtnConfigGps()
        {
            // With the constructor defaults, this pushes a new GPS selection presenter with the
            // Sprayer identity and the spraying controller type at index 0; the vehicle entry at
            // index 1 is not sent.
            await navigationController.PushAsync(fabricaApresentacaoTelaSelecaoConfiguracaoGps.Create(),
                new Tuple<IdentidadeAplicativo, IdentidadeTipoControlador>(identidadeAplicativo, identidadesTiposControlador[0])).WithSync();
        }

        private async void FuncaoBtnConfigVeiculo()
        {
            // A new vehicle configuration presenter is pushed with no input.
            await navigationController.PushAsync(fabricaApresentacaoConfiguracaoVeiculoVeiculo.Create()).WithSync();
        }

        private async void FuncaoBtnConfigAplicativo()
        {
            // A new valve-system configuration presenter is pushed with no input.
            await navigationController.PushAsync(fabricaApresentacaoSistemaConfiguracaoValvula.Create()).WithSync();
        }

        private async void FuncaoBtnConfigBarraDeLuz()
        {
            await navigationController.PushAsync(fabricaApresentacaoConfiguracaoBarraDeLuzVeiculo.Create()).WithSync();
        }

        private async void FuncaoBtnConfigSecoes()
        {
            // The sections presenter receives the same array reference held here, not a copy.
            await navigationController.PushAsync(fabricaApresentacaoConfiguracaoSecao.Create(), identidadesTiposControlador).WithSync();
        }

        private async void FuncaoBtnConfigTanque()
        {
            // A new tank configuration presenter is pushed with no input, like the vehicle, valve
            // and light-bar commands.
            await navigationController.PushAsync(fabricaApresentacaoConfigurarTanque.Create()).WithSync();
        }
    }
}
