/*
 * Holds the in-progress TempCobro and, on closing, turns it into a permanent Cobro.
 * CrearCobroDesdeTempCobro reads the configuration, the temporary header and details, and the
 * currency list from the shared DatabaseContext, totals the details per currency for up to four
 * currencies, saves a Cobro numbered from the configuration's incremented counter, copies each
 * detail into a CobroDetalle under that Cobro, and empties both temporary tables. Create, Get,
 * Gets and Delete give plain access to TempCobro rows, while Update is not supported.
 */
using BraneVel.Interfases;
using GaldaLio;
using GaldaLio.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace BraneVel.Repositories
{
    [Preserve(AllMembers = true)]
    public class TempCobroRepositories : ITempCobroRepositories
    {
        /// <summary>
        /// Database context given by the constructor; every method here reads and writes through
        /// it.
        /// </summary>
        DatabaseContext _context;
        public TempCobroRepositories(DatabaseContext databaseContext)
        {
            _context = databaseContext;
        }

        /// <summary>
        /// Needs at least one Configuracion row and one TempCobro row: First throws
        /// InvalidOperationException otherwise, and both calls run before anything is saved or
        /// cleared.
        /// </summary>
        public async Task<bool> CrearCobroDesdeTempCobro()
        {
            var configuraciones = await _context.GetItemsAsync<Configuracion>();
            var configuracion = configuraciones.First();


            // Only the first TempCobro serves as the header, while all TempCobroDetalle rows are
            // read and each one ends up in the new Cobro.
            var temps = await _context.GetItemsAsync<TempCobro>();

            var tempsdetail = await _context.GetItemsAsync<TempCobroDetalle>();
            var monedas = await _context.GetItemsAsync<Moneda>();

            // Four slots hold the totals, symbols and ids of the first four currencies in list
            // order; a slot with no currency keeps 0, an empty string and id 0.
            decimal total1 = 0, total2 = 0, total3 = 0, total4 = 0;
            var descrpmoneda1 = "";
            var descrpmoneda2 = "";
            var descrpmoneda3 = "";
            var descrpmoneda4 = "";
            var idmoneda1 = 0;
            var idmoneda2 = 0;
            var idmoneda3 = 0;
            var idmoneda4 = 0;

            

            // Currency i fills slot i+1, and currencies past the fourth fall into default and are
            // ignored. Example: currencies with IdMoneda 5 and 7, with details of 10 and 15 in
            // currency 5 and 8 in currency 7, give total1 25, total2 8, and total3 and total4 0.
            for (int i = 0; i < monedas.Count; i++)
            {
                var moneda = monedas.ElementAt(i);

                switch (i)
                {
                    case 0:                        
                            // A sum over no matching details is 0, so a currency with no payments
                            // still takes its slot with a total of 0.
                            total1 = tempsdetail.Where(x => x.TipoMonedaFormaPago == moneda.IdMoneda).Sum(x => x.Monto);
                            descrpmoneda1 = moneda.SimboloMoneda;
                        idmoneda1 = moneda.IdMoneda;
                        break;
                    case 1:
                        total2 = tempsdetail.Where(x => x.TipoMonedaFormaPago == moneda.IdMoneda).Sum(x => x.Monto);
                        descrpmoneda2 = moneda.SimboloMoneda;
                        idmoneda2 = moneda.IdMoneda;
                        break;
                    case 2:
                        total3 = tempsdetail.Where(x => x.TipoMonedaFormaPago == moneda.IdMoneda).Sum(x => x.Monto);
                        descrpmoneda3 = moneda.SimboloMoneda;
                        idmoneda3 = moneda.IdMoneda;
                        break;
                    case 3:
                        total4 = tempsdetail.Where(x => x.TipoMonedaFormaPago == moneda.IdMoneda).Sum(x => x.Monto);
                        descrpmoneda4 = moneda.SimboloMoneda;
                        idmoneda4 = moneda.IdMoneda;
                        break;
                    default:
                        break;
                }
            }

            var temp = temps.First();


            // The counter is raised in memory first so the new Cobro's Codigo uses the next
            // number: 41 becomes 42, and Codigo is 42, a hyphen and CodigoTelefono. The raised
            // value is stored only by the save after the Cobro.
            configuracion.CorrelativoCobro += 1;

            // MontoBs and MontoDL sum the details of currency types 2 and 1, independent of the
            // four slots; FechaCierre is the current local time and Origen is 0.
            await _context.SaveItemAsync<Cobro>(new Cobro
            {
                CodigoVendedor = temp.CodigoVendedor,
                FechaApertura = temp.FechaApertura,
                FechaCierre = DateTime.Now,
                IdVendedor = temp.IdVendedor,
                NombreVendedor = temp.NombreVendedor,
                MontoBs = tempsdetail.Where(x => x.TipoMonedaFormaPago == 2).Sum(x => x.Monto),
                MontoDL = tempsdetail.Where(x => x.TipoMonedaFormaPago == 1).Sum(x => x.Monto),
                Monto1 = total1,
                Monto2 =total2,
                Monto3 =total3,
                Monto4 = total4,
                DescripcionMonto1 = descrpmoneda1,
                DescripcionMonto2 = descrpmoneda2,
                DescripcionMonto3 = descrpmoneda3,
                DescripcionMonto4 = descrpmoneda4,
                IdMoneda1 = idmoneda1,
                IdMoneda2 = idmoneda2,
                IdMoneda3 = idmoneda3,
                IdMoneda4 = idmoneda4,
                Origen = 0,
                Codigo = configuracion.CorrelativoCobro.ToString() + "-" + configuracion.CodigoTelefono
            }, true);

            // Persists the incremented counter so the next closing gets a higher Codigo number; if
            // this save throws, the Cobro above is already stored.
            await _context.SaveItemAsync<Configuracion>(configuracion, false);

            // The new Cobro's Id is taken as the highest Id among all stored Cobro rows, read back
            // after the save.
            var cobros = await _context.GetItemsAsync<Cobro>();
            var cobrosOrdenados = cobros.OrderByDescending(x => x.Id).ToList();


            // Each temporary detail is copied field by field into a CobroDetalle linked through
            // IdCobro; with no details, the Cobro is kept with all totals 0.
            foreach (var item in tempsdetail)
            {
                await _context.SaveItemAsync<CobroDetalle>(new CobroDetalle
                {
                    IdCobro = cobrosOrdenados.First().Id,
                    DescripcionAdicional = item.DescripcionAdicional,
                    FechaPago = item.FechaPago,
                    FechaRegistro = item.FechaRegistro,
                    DescripcionFormaPago = item.DescripcionFormaPago,
                    IdFormaPago = item.IdFormaPago,
                    Monto = item.Monto,
                    NroFactura = item.NroFactura,
                    RazonSocial = item.RazonSocial,
                    IdCliente = item.IdCliente,
                    IdInterno = item.IdInterno,
                    SaldoPendiente = item.SaldoPendiente,
                    ValorDescripcionAdicional2 = item.ValorDescripcionAdicional2,
                    ValorDescripcionAdicional3 = item.ValorDescripcionAdicional3,
                    ValorDescripcionAdicional4 = item.ValorDescripcionAdicional4,
                    Referencia = item.Referencia, 
                    ValorDescripcionAdicional = item.ValorDescripcionAdicional,
                    SimboloFormaPago = item.SimboloFormaPago,
                    TipoMonedaFormaPago = item.TipoMonedaFormaPago,
                    DescripcionAdicional2 = item.DescripcionAdicional2,
                    DescripcionAdicional3 = item.DescripcionAdicional3,
                    DescripcionAdicional4 = item.DescripcionAdicional4
                }, true);
            }


            // Clearing happens only after the Cobro and all its details are saved, so an exception
            // earlier leaves the temporary rows in place; it removes every TempCobro row, not only
            // the one used.
            await _context.CleanTable<TempCobro>();
            await _context.CleanTable<TempCobroDetalle>();

            // Returns true whenever execution gets here; failures surface as exceptions, never as
            // false.
            return true;
        }

        /// <summary>
        /// Saves the given object and returns that same instance.
        /// </summary>
        public async Task<TempCobro> Create(TempCobro obj)
        {
            await _context.SaveItemAsync<TempCobro>(obj, true);
            return obj;
        }

        /// <summary>
        /// Looks the row up by key first, so a missing Id gives false and nothing is deleted.
        /// </summary>
        public async Task<bool> Delete(long Id)
        {
            var item = await _context.GetItemAsync<TempCobro>(Id);
            if (item != null)
            {
                await _context.DeleteItemAsync<TempCobro>(item);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Loads all TempCobro rows and filters by Id in memory; no match returns null.
        /// </summary>
        public async Task<TempCobro> Get(long Id)
        {
            var items = await _context.GetItemsAsync<TempCobro>();
            var item = items.Where(x => x.Id == Id).FirstOrDefault();
            if (item != null)
                return item;
            return null;
        }

        public async Task<ICollection<TempCobro>> Gets()
        {
            return await _context.GetItemsAsync<TempCobro>();         
        }

        /// <summary>
        /// Throws NotSupportedException on every call, so TempCobro rows cannot be modified through
        /// this repository.
        /// </summary>
        public Task<TempCobro> Update(TempCobro obj)
        {
            throw new NotSupportedException();
        }
    }
}
