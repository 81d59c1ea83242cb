/*
 * Stores temporary collection-detail rows through the shared DatabaseContext and keeps a single
 * current CobroDetalleActual row that can be read and replaced. Payment forms come from the
 * injected IFormaCobroRepositories, and the injected AutoMapper copies any ICobroDetalle onto the
 * current-detail row.
 */
#region Directivas
using AutoMapper;
using BraneVel.Interfases;
using GaldaLio;
using GaldaLio.Interfaces;
using GaldaLio.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;
#endregion

namespace BraneVel.Repositories
{
    [Preserve(AllMembers = true)]
    public class TempCobroDetalleRepositories : ITempCobroDetalleRepositories
    {
        private DatabaseContext _context;
        private IFormaCobroRepositories _formacobroRepositories;
        private readonly IMapper _mapper;
        public TempCobroDetalleRepositories(DatabaseContext databaseContext, IFormaCobroRepositories formaCobroRepositories, IMapper mapper)
        {
            _context = databaseContext;
            _formacobroRepositories =formaCobroRepositories;
            _mapper = mapper;
        }

        public async Task<TempCobroDetalle> Create(TempCobroDetalle obj)
        {

            await _context.SaveItemAsync<TempCobroDetalle>(obj, true);
            return obj;
        }

        public async Task<TempCobroDetalle> Get(long Id)
        {
            return await _context.GetItemAsync<TempCobroDetalle>(Id);
        }

        public async Task<TempCobroDetalle> Update(TempCobroDetalle obj)
        {
            await _context.SaveItemAsync<TempCobroDetalle>(obj, false);
            return obj;
        }

        public async Task<bool> Delete(long Id)
        {
            // Fetches the row, then deletes it; a result of true only means no exception occurred.
            await _context.DeleteItemAsync(await _context.GetItemAsync<TempCobroDetalle>(Id));
            return true;
        }

        public Task<ICollection<FormaCobro>> GetFormasCobros()
        {
            return _formacobroRepositories.GetFormasCobro();
        }

        public async Task<ICollection<TempCobroDetalle>> Gets()
        {
            return await _context.GetItemsAsync<TempCobroDetalle>();
        }

        /// <summary>
        /// Checks whether a current row exists, then maps item onto a new CobroDetalleActual and
        /// saves it with true (the Create flag) when none exists and false otherwise; the returned
        /// object is that newly mapped instance.
        /// </summary>
        public async Task<CobroDetalleActual> ModificarCobroDetalleActual(ICobroDetalle item)
        {
            var cobrodetalle = await GetCobroDetalleActual();
            var cd = new CobroDetalleActual();
            _mapper.Map(item,cd);
            await _context.SaveItemAsync<CobroDetalleActual>(cd,cobrodetalle==null?true:false);
            return cd;
        }

        public async Task<CobroDetalleActual> GetCobroDetalleActual()
        {
            var cobrodetalleactual = await _context.GetItemsAsync<CobroDetalleActual>();
            // Returns the first stored row, or null when the table is empty, which
            // ModificarCobroDetalleActual uses to choose the save flag.
            return cobrodetalleactual.FirstOrDefault();
        }

        /// <summary>
        /// Clears only the CobroDetalleActual table and leaves TempCobroDetalle rows in place; any
        /// exception becomes false.
        /// </summary>
        public async Task<bool> BorrarCobrosDetalles()
        {
            try
            {
                await _context.CleanTable<CobroDetalleActual>();
                return true;

            }
            catch (Exception)
            {

                return false;
            }

        }
    }
}
