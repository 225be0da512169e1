/*
 * Keeps a paged, filterable list of alarms that mirrors two alarm collections of the sprayer
 * controller: full alarms and summarized alarms. OnRunStarting subscribes to both collections and
 * replays the alarms they already hold through the same handlers. Those handlers insert each alarm
 * at the front of a private master list and record its name as a filter choice. Every change to
 * data, filter, sort or page ends in LoadPagedItems, which filters the master list by the selected
 * name and copies one page of five into the bound collection. OnRunFinishing removes both
 * subscriptions.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloSpreader.Aplicativos;
using Solribex.Maquina.Cadastro.DominioOperacao.Mensagens;
using Solribex.Maquina.Controladores.ModeloApresentacao.Veiculo.Aplicativos;
using Solribex.Maquina.Controladores.ModeloAplicacao.Pulverizacao;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.ModuloEmbarcados;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.ModeloAplicacaoControlador;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.Utils;
using Solribex.Maquina.Controladores.Mensagens;
using Solribex.Maquina.Controladores.Mensagens.ModuloPulverizacao.ComunicacaoControlador;
using Solribex.Maquina.Embarcado.Componentes.Mensagens;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarme.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarmeResumido.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.EmitirAlarme.Mensagens;
using Solribex.Maquina.Mensagens.ModuloOperacao.Mensagens;
using Solribex.Mathematics.Infraestrutura.Math;
using Solribex.Mathematics.Model.Geometry;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Presentation.View;
using System.Collections.ObjectModel;
using Solribex.Maquina.Controladores.ModeloAplicacao.Analitico.Spray;
using Solribex.Maquina.Controladores.Mensagens.ModuloOperacao;
using Solribex.Presentation.View.UseCase;
using Solribex.Maquina.Controladores.ModeloApresentacao.Analitico;
using Solribex.Maquina.Controladores.ModeloAplicacao.Analitico.Spray.Calculos;
using Solribex.Maquina.Controladores.ModeloApresentacao.CodificadorVelocimetro;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.Utils.Maps;
using Solribex.Maquina.Controladores.ModeloAplicacao.Pulverizacao.Dados.Maps.PosicoesManuais;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.ModeloAplicacaoControlador;
using EncosteParedes = Solribex.Maquina.Controladores.Mensagens.ConhecimentosDoEntorno.EncosteParedes;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.Utils.CameraScaleUtils;
using Solribex.Maquina.Controladores.ModeloApresentacao.CameraVeiculo.Aplicativos;
using System.Numerics;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.Utils.TiposImplementosSistemaExecucao;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.ModuloImplemento;
using Solribex.Maquina.Controladores.Mensagens.ConhecimentosDoEntorno;
using Solribex.Maquina.Mensagens.MoludoOperacao.GPS.Dados;
using PosicaoDaAntena = Solribex.Maquina.Mensagens.ModuloOperacao.GPS.Dados.PosicaoDaAntena;
using Segundos = Solribex.Mathematics.Infraestrutura.Math.Segundos;


namespace Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer.PonteHVeiculoGuia
{
    public class ModeloApresentacaoListaDeAlarmes :
        PresentationModelBase<Void, Void>
    {
        private readonly NavigationController navigationController;
        /// <summary>
        /// Starts false. The first choice of a new sort column sets it to true, and choosing the
        /// same column again flips it.
        /// </summary>
        private bool sortAscending;

        /// <summary>
        /// Stores the navigation controller and both controllers, and builds the five commands
        /// once. The command setters raise change notifications even during construction.
        /// </summary>
        public ModeloApresentacaoListaDeAlarmes(
            Bus bus,
            MessageDialog messageDialog,
            NavigationController navigationController,
            SynchronizationContext synchronizationContext,
            ModeloAplicacaoControladorPulverizacaoPonteH modeloAplicacaoControladorPulverizacaoPonteH,
            ModeloAplicacaoControladorVeiculoGuia modeloAplicacaoControladorVeiculoGuia
            )
        {
            this.navigationController = navigationController;

            this.ModeloAplicacaoControladorPulverizacaoPonteH = modeloAplicacaoControladorPulverizacaoPonteH;
            this.ModeloAplicacaoControladorVeiculoGuia = modeloAplicacaoControladorVeiculoGuia;

            this.ComandoVoltar = new SynchronizedCommand(Voltar);
            this.ComandoNextPage = new SynchronizedCommand(FuncaoNextPage);
            this.ComandoPreviousPage = new SynchronizedCommand(FuncaoPreviousPage);
            this.ComandoFirstPage = new SynchronizedCommand(FuncaoFirstPage);
            this.ComandoLastPage = new SynchronizedCommand(FuncaoLastPage);
        }

        public ModeloAplicacaoControladorPulverizacaoPonteH ModeloAplicacaoControladorPulverizacaoPonteH { get; }

        public ModeloAplicacaoControladorVeiculoGuia ModeloAplicacaoControladorVeiculoGuia { get; }

        // Variáveis da lista de alarmes
        public ObservableCollection<AlarmData> PaginacaoAlarmes { get; } = new ObservableCollection<AlarmData>();

        /// <summary>
        /// Filter choices offered to the view. "---" is the first entry and means no filter in
        /// LoadPagedItems. Each alarm name is added once, when it first appears, and names stay in
        /// the list after a source is reset.
        /// </summary>
        public ObservableCollection<string> TiposDeAlarme { get; } = new ObservableCollection<string>
        {
            "---"
        };

        /// <summary>
        /// Page numbers are 1-based. The navigation commands keep the page between 1 and
        /// TotalPages, but a direct set is not range-checked.
        /// </summary>
        private int currentPage = 1;
        private string sortColumnName = string.Empty;
        /// <summary>
        /// Fixed page size: 12 alarms give ceil(12 / 5) = 3 pages, and the last page holds 2.
        /// </summary>
        private int itemsPerPage = 5;
        /// <summary>
        /// Master list of every mirrored alarm, newest insert first. LoadPagedItems only reads it;
        /// sorting replaces it with a reordered copy, and the handlers insert into it or prune it.
        /// </summary>
        private List<AlarmData> listTodasAlarmes = new List<AlarmData>();
        private ICommand _comandoVoltar;

        public ICommand ComandoVoltar
        {
            get => _comandoVoltar;
            set
            {
                if (Equals(_comandoVoltar, value))
                    return;
                _comandoVoltar = value;
                OnPropertyChanged(nameof(ComandoVoltar));
            }
        }

        private ICommand _comandoNextPage;

        public ICommand ComandoNextPage
        {
            get => _comandoNextPage;
            set
            {
                if (Equals(_comandoNextPage, value))
                    return;
                _comandoNextPage = value;
                OnPropertyChanged(nameof(ComandoNextPage));
            }
        }

        private ICommand _comandoPreviousPage;

        public ICommand ComandoPreviousPage
        {
            get => _comandoPreviousPage;
            set
            {
                if (Equals(_comandoPreviousPage, value))
                    return;
                _comandoPreviousPage = value;
                OnPropertyChanged(nameof(ComandoPreviousPage));
            }
        }

        private ICommand _comandoFirstPage;

        public ICommand ComandoFirstPage
        {
            get => _comandoFirstPage;
            set
            {
                if (Equals(_comandoFirstPage, value))
                    return;
                _comandoFirstPage = value;
                OnPropertyChanged(nameof(ComandoFirstPage));
            }
        }

        private ICommand _comandoLastPage;

        public ICommand ComandoLastPage
        {
            get => _comandoLastPage;
            set
            {
                if (Equals(_comandoLastPage, value))
                    return;
                _comandoLastPage = value;
                OnPropertyChanged(nameof(ComandoLastPage));
            }
        }

        /// <summary>
        /// Only a real change reloads the page, so assigning the current page again does nothing.
        /// </summary>
        public int CurrentPage
        {
            get => currentPage;
            set
            {
                if (currentPage != value)
                {
                    currentPage = value;
                    OnPropertyChanged(nameof(CurrentPage));
                    LoadPagedItems();
                }
            }
        }

        /// <summary>
        /// Picking the column already sorted on reverses the direction; picking another one sorts
        /// ascending. The column starts as an empty string, and an empty name leaves the order as
        /// it is.
        /// </summary>
        public string SortColumnName
        {
            get => sortColumnName;
            set
            {
                if (sortColumnName == value)
                {
                    sortAscending = !sortAscending;
                    SortPaginacaoAlarmes();
                }
                else
                {
                    sortColumnName = value;
                    OnPropertyChanged(nameof(SortColumnName));
                    sortAscending = true;
                    SortPaginacaoAlarmes();
                }
            }
        }

        private string tipoDeAlarmeSelecionado;

        /// <summary>
        /// Changing the filter raises the notification, goes back to page 1 and rebuilds the
        /// visible page.
        /// </summary>
        public string TipoDeAlarmeSelecionado
        {
            get => tipoDeAlarmeSelecionado;
            set
            {
                // Ordinal comparison, so names that differ only in case count as different
                // filters.
                if (string.Equals(tipoDeAlarmeSelecionado, value, StringComparison.Ordinal)) return;
                tipoDeAlarmeSelecionado = value;
                OnPropertyChanged(nameof(TipoDeAlarmeSelecionado));
                // When the page is already 1, the CurrentPage setter does not reload, so the
                // explicit call below is what rebuilds the view; otherwise the page is rebuilt
                // twice.
                CurrentPage = 1;
                LoadPagedItems();
            }
        }

        private int totalPages = 1;
        public int TotalPages
        {
            get => totalPages;
            set
            {
                if (totalPages != value)
                {
                    totalPages = value;
                    OnPropertyChanged(nameof(TotalPages));
                }
            }
        }


        /// <summary>
        /// Recomputes TotalPages from the filtered count before taking the slice, with a minimum of
        /// 1 so an empty list still reports one page. Page p shows items (p - 1) * 5 through (p -
        /// 1) * 5 + 4: with 7 alarms, page 2 skips 5 and shows 2. A page past the end gives an
        /// empty view, because Skip yields nothing.
        /// </summary>
        public void LoadPagedItems()
        {

            // Both null and "---" mean no filter, so the full master list is paged directly.
            if (TipoDeAlarmeSelecionado == null || TipoDeAlarmeSelecionado == "---")
            {
                TotalPages = Math.Max(1, (int)Math.Ceiling((double)listTodasAlarmes.Count / itemsPerPage));
                var items = listTodasAlarmes
                         .Skip((CurrentPage - 1) * itemsPerPage)
                         .Take(itemsPerPage);

                PaginacaoAlarmes.Clear();
                foreach (AlarmData item in items)
                {
                    PaginacaoAlarmes.Add(item);
                }
            }
            else
            {
                // Filters by exact Name match. The array keeps the master list's current order, so
                // sorting and newest-first insertion carry over into the filtered pages.
                var novalistTodasAlarmes = listTodasAlarmes
             .Where(x => x.Name == TipoDeAlarmeSelecionado)
             .ToArray();

                TotalPages = Math.Max(1, (int)Math.Ceiling((double)novalistTodasAlarmes.Length / itemsPerPage));
                var items = novalistTodasAlarmes
                         .Skip((CurrentPage - 1) * itemsPerPage)
                         .Take(itemsPerPage);

                // The bound collection is cleared and refilled item by item, so the view sees a
                // reset followed by one add per row.
                PaginacaoAlarmes.Clear();
                foreach (AlarmData item in items)
                {
                    PaginacaoAlarmes.Add(item);
                }
            }
        }

        /// <summary>
        /// Detaches the same two handlers attached in OnRunStarting, so changes in the controller
        /// stop reaching this page after it closes.
        /// </summary>
        protected override Task OnRunFinishing()
        {
            ModeloAplicacaoControladorPulverizacaoPonteH.ListBibliotecaAlarme.CollectionChanged -= ListBibliotecaAlarme_CollectionChanged;
            ModeloAplicacaoControladorPulverizacaoPonteH.ListBibliotecaAlarmeResumido.CollectionChanged -= ListBibliotecaAlarmeResumido_CollectionChanged;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Follows both alarm sources of the sprayer controller. The alarms they already hold are
        /// mirrored one by one, oldest first, so the newest of either source ends up first.
        /// </summary>
        protected override Task OnRunStarting(Void input)
        {
            ModeloAplicacaoControladorPulverizacaoPonteH.ListBibliotecaAlarme.CollectionChanged += ListBibliotecaAlarme_CollectionChanged;
            ModeloAplicacaoControladorPulverizacaoPonteH.ListBibliotecaAlarmeResumido.CollectionChanged += ListBibliotecaAlarmeResumido_CollectionChanged;

            // Merges both sources into one sequence of (time, alarm) pairs, typed as object
            // because the two alarm types differ, and sorts by time ascending. OrderBy is stable
            // and the Concat puts full alarms first, so on equal times full alarms are replayed
            // first and end up behind the summarized ones.
            var alarmesExistentes = ModeloAplicacaoControladorPulverizacaoPonteH.ListBibliotecaAlarme
                .Select(x => (DataHora: x.Identidade.DataHora.ToDateTime(), Alarme: (object)x))
                .Concat(ModeloAplicacaoControladorPulverizacaoPonteH.ListBibliotecaAlarmeResumido
                    .Select(x => (DataHora: x.Identidade.DataHora.ToDateTime(), Alarme: (object)x)))
                .OrderBy(x => x.DataHora)
                .ToList();
            // Each existing alarm is fed as a one-item Add event to the handler of its own source.
            // The replay therefore uses the same insertion, filter-name and reload steps as live
            // changes, and the page is rebuilt once per alarm.
            foreach (var (_, alarme) in alarmesExistentes)
            {
                var adicao = new System.Collections.Specialized.NotifyCollectionChangedEventArgs(
                    System.Collections.Specialized.NotifyCollectionChangedAction.Add, new[] { alarme });
                // Anything that is not a full alarm is treated as summarized, and the summarized
                // handler casts it to that type.
                if (alarme is ApontamentoAlarme)
                {
                    ListBibliotecaAlarme_CollectionChanged(this, adicao);
                }
                else
                {
                    ListBibliotecaAlarmeResumido_CollectionChanged(this, adicao);
                }
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Action of the back command: pops this page through the navigation controller and awaits
        /// the result.
        /// </summary>
        private async void Voltar()
        {
            await navigationController.PopAsync(this).WithSync();
        }

        /// <summary>
        /// Reads the chosen property by reflection from each alarm's runtime type and orders by
        /// that value, so SortColumnName must name a public property of the stored items. The
        /// master list is replaced by a sorted copy and the page is reloaded. Alarms that arrive
        /// later are still inserted at the front, outside the sort.
        /// </summary>
        private void SortPaginacaoAlarmes()
        {
            if (string.IsNullOrEmpty(SortColumnName))
                return;

            listTodasAlarmes = sortAscending
            ? listTodasAlarmes.OrderBy(item => item.GetType().GetProperty(SortColumnName).GetValue(item, null))
            .ToList()
            : listTodasAlarmes.OrderByDescending(item => item.GetType().GetProperty(SortColumnName).GetValue(item, null))
            .ToList();
            LoadPagedItems();
        }

        /// <summary>
        /// Mirrors full alarms. Add inserts each new alarm at index 0, so a batch [a, b] ends up as
        /// b, a at the front. Reset drops only entries flagged as not summarized and leaves the
        /// summarized ones. Other actions change nothing, but every event reloads the page.
        /// </summary>
        private void ListBibliotecaAlarme_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    if (e.NewItems != null)
                    {
                        foreach (ApontamentoAlarme alarme in e.NewItems)
                        {
                            listTodasAlarmes.Insert(0, new AlarmData(alarme.Identidade.IdentidadeAlarme, alarme.Identidade.DataHora.ToDateTime(), false));
                            // listTodasAlarmes[0] is the entry just inserted; its name becomes a
                            // filter choice the first time it appears.
                            if (!(TiposDeAlarme.Contains(listTodasAlarmes[0].Name)))
                            {
                                TiposDeAlarme.Add(listTodasAlarmes[0].Name);
                            }
                        }
                    }
                    break;

                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    listTodasAlarmes.RemoveAll(x => x.AlarmeResumido == false);
                    break;
            }

            LoadPagedItems();
        }

        /// <summary>
        /// Works like the full-alarm handler, but sets the summarized flag to true and on Reset
        /// removes only summarized entries.
        /// </summary>
        private void ListBibliotecaAlarmeResumido_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    if (e.NewItems != null)
                    {
                        foreach (ApontamentoAlarmeResumido alarme in e.NewItems)
                        {
                            listTodasAlarmes.Insert(0, new AlarmData(alarme.Identidade.IdentidadeAlarme, alarme.Identidade.DataHora.ToDateTime(), true));
                            if (!(TiposDeAlarme.Contains(listTodasAlarmes[0].Name)))
                            {
                                TiposDeAlarme.Add(listTodasAlarmes[0].Name);
                            }
                        }
                    }
                    break;

                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    listTodasAlarmes.RemoveAll(x => x.AlarmeResumido == true);
                    break;
            }

            LoadPagedItems();
        }

        /// <summary>
        /// Stops at the last page, so Next on the final page does nothing.
        /// </summary>
        private void FuncaoNextPage()
        {
            if (CurrentPage < TotalPages)
                CurrentPage++;
        }

        /// <summary>
        /// Stops at page 1, so Previous on the first page does nothing.
        /// </summary>
        private void FuncaoPreviousPage()
        {
            if (CurrentPage > 1)
                CurrentPage--;
        }

        private void FuncaoFirstPage()
        {
            CurrentPage = 1;
        }

        /// <summary>
        /// Jumps to TotalPages as last computed by LoadPagedItems. With a single page this does
        /// nothing, because the setter ignores an equal value.
        /// </summary>
        private void FuncaoLastPage()
        {
            CurrentPage = TotalPages;
        }
    }
}
