/*
 * Backs the sprayer start screen. It loads the device session, shows the operator, vehicle and
 * application names, and sends each button press to another screen. OnRunStarting sends a session
 * query and stores the session identity. Every session-dependent method returns early while that
 * identity is null, so nothing else works until the query has succeeded. ObterStrings then fills
 * the display names. Its application lookup also picks the controller types later passed to the
 * install screen, and it can push the configuration screen on its own. The commands pop this
 * screen or push other presenters, each one built by its injected factory.
 */
using System.Threading;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.SelecaoTipoSprayer.TelaInicialSprayer.TipoAplicativoSprayer;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarAplicativo;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarAplicativo.Aplicativos;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarTrabalho;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.Aplicativos;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.DispositivosAplicativo;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloSprayer.Aplicativos;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloSprayer.DispositivosAplicativo;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.TiposAplicacao;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Aplicativos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.DispositivosAplicativo;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Operadores;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Operadores.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Veiculos;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Veiculos.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposControlador.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Dados;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;
using Solribex.Threading;
using Solribex.Dominio.Mensagens.ModuloOperacao;

namespace Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer;

public class ModeloApresentacaoTelaInicialSprayer : PresentationModelBase<Void, Void>
{
    /// <summary>
    /// Message bus through which every query and update in this class is sent; each reply is
    /// checked against a specific success warning before it is used.
    /// </summary>
    private readonly Bus bus;

    /// <summary>
    /// Context that ObterNomeDoAplicativo switches back to before it pushes the application
    /// configuration screen.
    /// </summary>
    private readonly SynchronizationContext synchronizationContext;

    private readonly NavigationController navigationController;

    /// <summary>
    /// Each factory builds a fresh presenter for one target screen. The generic arguments give that
    /// screen's input and output; the job management screen takes and returns an
    /// IdentidadeTrabalho.
    /// </summary>
    private readonly Factory<PresenterBase<ModeloApresentacaoGerenciamentoTrabalho, IdentidadeTrabalho, IdentidadeTrabalho>>
        fabricaTelaGerenciarTrabalho;

    private readonly Factory<PresenterBase<ModeloApresentacaoOpcoesSeletorSprayer, Void, Void>>
        fabricaApresentacaoOpcoesSeletorSprayer;

    private readonly Factory<PresenterBase<ModeloApresentacaoConfiguracaoAplicativoSprayer, Void, Void>>
        fabricaApresentacaoConfiguracaoAplicativoSprayer;

    private readonly Factory<PresenterBase<ModeloApresentacaoTelaSelecaoInstalarSprayer,
        Tuple<IdentidadeAplicativo, IdentidadeTipoControlador[]>, Void>> fabricaApresentacaoTelaSelecaoInstalarSprayer;

    private readonly Factory<PresenterBase<ModeloApresentacaoSelecaoConfiguracao, TipoAplicativo, Void>>
        fabricaApresentacaoTelaSelecaoConfiguracao;

    /// <summary>
    /// Assigned only in OnRunStarting, and only when the session query succeeds; while null, the
    /// lookups and most commands do nothing.
    /// </summary>
    private IdentidadeSessaoDoDispositivo identidadeSessaoDoDispositivo;
    /// <summary>
    /// Starts as the constructor's two-entry default; ObterNomeDoAplicativo replaces it with a
    /// one-entry array when the configured value is 1 or 2.
    /// </summary>
    private IdentidadeTipoControlador[] identidadesTiposControlador;
    /// <summary>
    /// Job returned by the last visit to the job management screen; it is passed back as that
    /// screen's input on the next visit.
    /// </summary>
    private IdentidadeTrabalho idTrabalho;
    /// <summary>
    /// Fixed to the sprayer identity in the constructor and sent to the install screen together
    /// with the controller types.
    /// </summary>
    private IdentidadeAplicativo identidadeAplicativo;

    /// <summary>
    /// Backing fields for the bindable properties below.
    /// </summary>
    private ICommand btnVoltar;
    private ICommand btnNavegacao;
    private ICommand btnGerenciar;
    private ICommand btnConfiguracao;
    private ICommand btnInstalar;
    private string nomeOperador;
    private string nomeVeiculo;
    private string nomeDoAplicativo;
    private bool isAplicativoEnabled;

    /// <summary>
    /// Stores the injected dependencies, wraps each button handler in a command and sets the
    /// defaults used before any lookup has run.
    /// </summary>
    public ModeloApresentacaoTelaInicialSprayer(
        Bus bus,
        SynchronizationContext synchronizationContext,
        NavigationController navigationController,
        Factory<PresenterBase<ModeloApresentacaoGerenciamentoTrabalho, IdentidadeTrabalho, IdentidadeTrabalho>>
            fabricaTelaGerenciarTrabalho,
        Factory<PresenterBase<ModeloApresentacaoOpcoesSeletorSprayer, Void, Void>>
            fabricaApresentacaoOpcoesSeletorSprayer,
        Factory<PresenterBase<ModeloApresentacaoConfiguracaoAplicativoSprayer, Void, Void>>
            fabricaApresentacaoConfiguracaoAplicativoSprayer,
        Factory<PresenterBase<ModeloApresentacaoTelaSelecaoInstalarSprayer, Tuple<IdentidadeAplicativo,
            IdentidadeTipoControlador[]>, Void>> fabricaApresentacaoTelaSelecaoInstalarSprayer,
        Factory<PresenterBase<ModeloApresentacaoSelecaoConfiguracao, TipoAplicativo, Void>>
            fabricaApresentacaoTelaSelecaoConfiguracao)
    {
        this.bus = bus;
        this.synchronizationContext = synchronizationContext;
        this.navigationController = navigationController;
        this.fabricaTelaGerenciarTrabalho = fabricaTelaGerenciarTrabalho;
        this.fabricaApresentacaoOpcoesSeletorSprayer =
            fabricaApresentacaoOpcoesSeletorSprayer;
        this.fabricaApresentacaoConfiguracaoAplicativoSprayer =
            fabricaApresentacaoConfiguracaoAplicativoSprayer;
        this.fabricaApresentacaoTelaSelecaoInstalarSprayer =
            fabricaApresentacaoTelaSelecaoInstalarSprayer;
        this.fabricaApresentacaoTelaSelecaoConfiguracao =
            fabricaApresentacaoTelaSelecaoConfiguracao;

        // Every command wraps one private handler with asynchronous synchronization behavior.
        this.BtnVoltar = new SynchronizedCommand(TaskBtnVoltar, SynchronizationBehavior.Asynchronous, true);
        this.BtnNavegacao = new SynchronizedCommand(TaskBtnNavegacao, SynchronizationBehavior.Asynchronous, true);
        this.BtnGerenciar = new SynchronizedCommand(TaskBtnGerenciar, SynchronizationBehavior.Asynchronous, true);
        this.BtnConfiguracao =
            new SynchronizedCommand(TaskBtnConfiguracao, SynchronizationBehavior.Asynchronous, true);
        this.BtnInstalar = new SynchronizedCommand(TaskBtnInstalar, SynchronizationBehavior.Asynchronous, true);

        // Defaults stay in place if the application lookup fails or never runs: two controller
        // types, one for spraying with 2 and one for the vehicle with 1.
        this.identidadeAplicativo = FabricaIdentidadeAplicativo.Sprayer;
        this.identidadesTiposControlador = new IdentidadeTipoControlador[2];
        this.identidadesTiposControlador[0] = new IdentidadeTipoControlador(FabricaIdentidadeTipoAplicacao.Pulverizacao, 2);
        this.identidadesTiposControlador[1] = new IdentidadeTipoControlador(FabricaIdentidadeTipoAplicacao.Veiculo, 1);
    }

    public ICommand BtnVoltar
    {
        get
        {
            return this.btnVoltar;
        }

        set
        {
            // Returning when the value is unchanged means bound views get no notification for a
            // reassignment of the same command.
            if (object.Equals(this.btnVoltar, value))
            {
                return;
            }

            this.btnVoltar = value;
            this.OnPropertyChanged();
        }
    }

    public ICommand BtnNavegacao
    {
        get
        {
            return this.btnNavegacao;
        }

        set
        {
            if (object.Equals(this.btnNavegacao, value))
            {
                return;
            }

            this.btnNavegacao = value;
            this.OnPropertyChanged();
        }
    }

    public ICommand BtnGerenciar
    {
        get
        {
            return this.btnGerenciar;
        }

        set
        {
            if (object.Equals(this.btnGerenciar, value))
            {
                return;
            }

            this.btnGerenciar = value;
            this.OnPropertyChanged();
        }
    }

    public ICommand BtnConfiguracao
    {
        get
        {
            return this.btnConfiguracao;
        }

        set
        {
            if (object.Equals(this.btnConfiguracao, value))
            {
                return;
            }

            this.btnConfiguracao = value;
            this.OnPropertyChanged();
        }
    }

    public ICommand BtnInstalar
    {
        get
        {
            return this.btnInstalar;
        }

        set
        {
            if (object.Equals(this.btnInstalar, value))
            {
                return;
            }

            this.btnInstalar = value;
            this.OnPropertyChanged();
        }
    }

    public string NomeOperador
    {
        get
        {
            return this.nomeOperador;
        }

        set
        {
            // Ordinal comparison, so a change in letter case alone still counts as a change and
            // raises a notification; null compared with null counts as equal.
            if (string.Equals(this.nomeOperador, value, StringComparison.Ordinal))
            {
                return;
            }

            this.nomeOperador = value;
            this.OnPropertyChanged();
        }
    }
    
    public string NomeVeiculo
    {
        get
        {
            return this.nomeVeiculo;
        }

        set
        {
            if (string.Equals(this.nomeVeiculo, value, StringComparison.Ordinal))
            {
                return;
            }

            this.nomeVeiculo = value;
            this.OnPropertyChanged();
        }
    }
    
    public string NomeDoAplicativo
    {
        get
        {
            return this.nomeDoAplicativo;
        }

        set
        {
            if (string.Equals(this.nomeDoAplicativo, value, StringComparison.Ordinal))
            {
                return;
            }

            this.nomeDoAplicativo = value;
            this.OnPropertyChanged();
        }
    }

    /// <summary>
    /// Stays false until the application lookup finds configured value 1 or 2, and is set back to
    /// false for any other value.
    /// </summary>
    public bool IsAplicativoEnabled
    {
        get
        {
            return this.isAplicativoEnabled;
        }

        set
        {
            if (this.isAplicativoEnabled == value)
            {
                return;
            }

            this.isAplicativoEnabled = value;
            this.OnPropertyChanged();
        }
    }

    /// <summary>
    /// Runs the two lookups one after the other, so the names are set before the application step,
    /// which may push the configuration screen. Being async void, it cannot be awaited by its
    /// caller. Both steps do nothing if OnRunStarting has not stored a session identity.
    /// </summary>
    public async void ObterStrings()
    {
        await this.ObterNomeOperadorVeiculo().WithSync();
        await this.ObterNomeDoAplicativo().WithSync();
    }

    /// <summary>
    /// Disposes the base presentation model when the run ends and completes at once.
    /// </summary>
    protected override Task OnRunFinishing()
    {
        base.Dispose();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Asks the bus for the current session with no arguments; any warning other than success
    /// leaves the identity null and switches off the session-dependent work.
    /// </summary>
    protected override async Task OnRunStarting(Void input)
    {
        var sessaoDoDispositivoResult =
            await bus.Send(new ObterSessaoDoDispositivo()).WithSync();
        if (sessaoDoDispositivoResult.TryGetValue(out var sessaoDoDispositivo,
                out AvisosSessaoDoDispositivo avisos) &&
            avisos == AvisosSessaoDoDispositivo.SucessoAoObterSessaoDoDispositivo)
        {
            this.identidadeSessaoDoDispositivo = sessaoDoDispositivo.Identidade;
        }
    }

    /// <summary>
    /// Back button: removes this screen from the navigation stack.
    /// </summary>
    private async Task TaskBtnVoltar()
    {
        await this.navigationController.PopAsync(this).WithSync();
    }
    /// <summary>
    /// Reads the device's sprayer application record and from its configured default value sets the
    /// display name, the enabled flag and the controller types for installing.
    /// </summary>
    private async Task ObterNomeDoAplicativo()
    {
        if (this.identidadeSessaoDoDispositivo == null)
        {
            return;
        }
        
        // ObterOuInicializar is given the device identity for both of its identity parameters.
        var result = await RepositorioDispositivoAplicativoSprayer.ObterOuInicializar(
            this.bus,
            this.identidadeSessaoDoDispositivo.IdentidadeDispositivo,
            this.identidadeSessaoDoDispositivo.IdentidadeDispositivo).WithSync();
        
        // If the record cannot be obtained, nothing changes: name, flag and controller types keep
        // their earlier values.
        if (result.TryGetValue(out DispositivoAplicativo<ParametrosAplicativoSprayer> dispositivoAplicativo, out var avisos) 
            && avisos == AvisosDispositivoAplicativo.SucessoAoObterDispositivoAplicativo)
        {
            // Value 1 gives "Comando 2 vias" with one spraying controller type built with 3; value
            // 2 gives "Comando 3 vias" with one built with 2.
            if (dispositivoAplicativo.ConfiguracaoPadrao.Valor == 1)
            {
                this.NomeDoAplicativo = "Comando 2 vias";
                this.IsAplicativoEnabled = true;
                this.identidadesTiposControlador = new IdentidadeTipoControlador[]
                {
                    new IdentidadeTipoControlador(FabricaIdentidadeTipoAplicacao.Pulverizacao, 3),
                };
            }
            else if (dispositivoAplicativo.ConfiguracaoPadrao.Valor == 2)
            {
                this.NomeDoAplicativo = "Comando 3 vias";
                this.IsAplicativoEnabled = true;
                this.identidadesTiposControlador = new IdentidadeTipoControlador[]
                {
                    new IdentidadeTipoControlador(FabricaIdentidadeTipoAplicacao.Pulverizacao, 2),
                };
            }
            else
            {
                // Any other value, for example 0, shows the prompt, disables the application and
                // opens the configuration screen.
                this.NomeDoAplicativo = "Selecione Tipo de Controlador";
                this.IsAplicativoEnabled = false;
                // The earlier bus await may resume on another thread, so control returns to the
                // captured context before the push.
                await ContextSwitcher.SwitchTo(this.synchronizationContext);
                await this.navigationController.PushAsync<ModeloApresentacaoConfiguracaoAplicativoSprayer>(
                    fabricaApresentacaoConfiguracaoAplicativoSprayer
                        .Create()).WithSync();
            }
        }
    }

    /// <summary>
    /// Queries the session again, by device and session identity, to read its current command, then
    /// fills the operator and vehicle names from it.
    /// </summary>
    private async Task ObterNomeOperadorVeiculo()
    {
        if (this.identidadeSessaoDoDispositivo == null)
        {
            return;
        }

        var sessaoDoDispositivoResult =
            await bus.Send(new ObterSessaoDoDispositivo(this.identidadeSessaoDoDispositivo.IdentidadeDispositivo,
                this.identidadeSessaoDoDispositivo)).WithSync();
        if (sessaoDoDispositivoResult.TryGetValue(out var sessaoDoDispositivo,
                out AvisosSessaoDoDispositivo avisos) &&
            avisos == AvisosSessaoDoDispositivo.SucessoAoObterSessaoDoDispositivo)
        {
            // Operator and vehicle are looked up independently: a missing identity or a failed
            // query for one leaves that name unchanged and does not stop the other.
            if (sessaoDoDispositivo.Comando.IdentidadeOperador != null)
            {
                var operador = await this.bus.Send(new ObterOperador(
                    this.identidadeSessaoDoDispositivo.IdentidadeDispositivo,
                    sessaoDoDispositivo.Comando.IdentidadeOperador)).WithSync();
                if (operador.TryGetValue(out Operador operadorObtido, out AvisosOperador avisosOperador) &&
                    avisosOperador == AvisosOperador.SucessoAoObterOperador)
                {
                    this.NomeOperador = operadorObtido.Nome;
                }
            }

            if (sessaoDoDispositivo.Comando.IdentidadeVeiculo != null)
            {
                var veiculo = await this.bus.Send(
                    new ObterVeiculo(this.identidadeSessaoDoDispositivo.IdentidadeDispositivo,
                        sessaoDoDispositivo.Comando.IdentidadeVeiculo)).WithSync();
                if (veiculo.TryGetValue(out Veiculo veiculoObtido, out AvisosVeiculo avisosVeiculo) &&
                    avisosVeiculo == AvisosVeiculo.SucessoAoObterVeiculo)
                {
                    this.NomeVeiculo = veiculoObtido.Nome;
                }
            }
        }
    }

    /// <summary>
    /// Navigation button: opens job management with the previous job and waits for the job chosen
    /// there. It then stores that job in the session's command and, only after the bus confirms the
    /// change, opens the sprayer selector options.
    /// </summary>
    private async void TaskBtnNavegacao()
    {
        if (this.identidadeSessaoDoDispositivo == null)
        {
            return;
        }

        this.idTrabalho = await this.navigationController
            .PushAsync<ModeloApresentacaoGerenciamentoTrabalho, IdentidadeTrabalho, IdentidadeTrabalho>(
                this.fabricaTelaGerenciarTrabalho.Create(), this.idTrabalho).WithSync();
        // A null result leaves the session untouched and opens nothing further.
        if (this.idTrabalho == null)
        {
            return;
        }
        
        // The session is fetched fresh so that only the job field of its current command is
        // changed before the whole command is sent back.
        var sessaoDoDispositivoResult = await bus.Send(new ObterSessaoDoDispositivo(
            this.identidadeSessaoDoDispositivo.IdentidadeDispositivo, this.identidadeSessaoDoDispositivo)).WithSync();
        if (sessaoDoDispositivoResult.TryGetValue(out var sessaoDoDispositivo,
                out AvisosSessaoDoDispositivo avisos) &&
            avisos == AvisosSessaoDoDispositivo.SucessoAoObterSessaoDoDispositivo)
        {
            sessaoDoDispositivo.Comando.IdentidadeTrabalho = this.idTrabalho;
            AlterarComandoSessaoDoDispositivo mensagemAlterarComandoSessao =
                new AlterarComandoSessaoDoDispositivo(this.identidadeSessaoDoDispositivo.IdentidadeDispositivo,
                    sessaoDoDispositivo.Identidade, sessaoDoDispositivo.Comando);
            var avisoAoAlterarComandoSessaoDoDispositivo = await bus.Send(mensagemAlterarComandoSessao).WithSync();
            // Any warning other than success ends the handler with the job already stored in
            // idTrabalho but not saved to the session.
            if (avisoAoAlterarComandoSessaoDoDispositivo == AvisosSessaoDoDispositivo.SucessoAoAlterarComandoSessaoDoDispositivo)
            {
                await this.navigationController
                    .PushAsync<ModeloApresentacaoOpcoesSeletorSprayer>(
                        this.fabricaApresentacaoOpcoesSeletorSprayer.Create()).WithSync();
            }
        }
    }

    /// <summary>
    /// Manage button: pops this screen, as the back button does.
    /// </summary>
    private void TaskBtnGerenciar()
    {
        this.navigationController.PopAsync(this);
    }

    /// <summary>
    /// Install button: passes the sprayer identity and the current controller types, either the
    /// constructor default or the array set by the last application lookup, to the install
    /// selection screen. Unlike the other pushes, it does not check the session identity.
    /// </summary>
    private async void TaskBtnInstalar()
    {
        if (this.identidadesTiposControlador != null)
        {
            await this.navigationController
                .PushAsync<ModeloApresentacaoTelaSelecaoInstalarSprayer,
                    Tuple<IdentidadeAplicativo, IdentidadeTipoControlador[]>>(
                    this.fabricaApresentacaoTelaSelecaoInstalarSprayer.Create(),
                    new Tuple<IdentidadeAplicativo, IdentidadeTipoControlador[]>(this.identidadeAplicativo,
                        this.identidadesTiposControlador)).WithSync();
        }
    }

    /// <summary>
    /// Configuration button: opens configuration selection with TipoAplicativo.Sprayer as input; it
    /// does nothing before a session identity exists.
    /// </summary>
    private async void TaskBtnConfiguracao()
    {
        if (this.identidadeSessaoDoDispositivo == null)
        {
            return;
        }

        await this.navigationController.PushAsync<ModeloApresentacaoSelecaoConfiguracao, TipoAplicativo>(
            this.fabricaApresentacaoTelaSelecaoConfiguracao.Create(),
            TipoAplicativo.Sprayer).WithSync();
    }
}
