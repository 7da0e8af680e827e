/*
 * Runs a RecyclerView adapter over a list of row delegates, each giving its own view type, view
 * holder and binding, plus one progress row at the end. List order sets row positions. A
 * dictionary maps each view type to the first delegate registered with it and is used only to
 * create view holders. The progress row sits at the index equal to the list count, uses view type
 * int.MaxValue, and counts in ItemCount until hideProgress is called. Each mutating method changes
 * the list and the dictionary, then sends the matching notify call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using AndroidX.RecyclerView.Widget;

namespace FenveRa
{
    public class RecyclerDelegateAdapter : RecyclerView.Adapter
    {
        public static Type EVENT_ROW_TYPE = typeof(EventRowDelegate);
        public static Type MEDIA_ROW_TYPE = typeof(MediaRowDelegate);
        public static Type CAROUSEL_ROW_TYPE = typeof(CarouselRowDelegate);
        public static Type EVENT_AND_MEDIA_ROW_TYPE = typeof(EventAndMediaRowDelegate);

        List<IAdapterRowDelegate> delegateList;
        /// <summary>
        /// Holders for a view type always come from the first delegate registered with it, so
        /// delegates sharing a type must accept each other's holders in bind.
        /// </summary>
        Dictionary<int, IAdapterRowDelegate> viewTypeToDelegateDict;

        bool hideProgressRow;

        public RecyclerDelegateAdapter()
        {
            delegateList = new List<IAdapterRowDelegate>();
            viewTypeToDelegateDict = new Dictionary<int, IAdapterRowDelegate>();

            // int.MaxValue is kept for the progress row; a row delegate returning that type would
            // be created with a progress holder.
            viewTypeToDelegateDict.Add(int.MaxValue, new ProgressRowDelegate());
        }

        public RecyclerDelegateAdapter(List<IAdapterRowDelegate> rows)
        {
            // The caller's list is stored, not copied, so outside changes to it show up here
            // without a notify call.
            delegateList = rows;
            viewTypeToDelegateDict = new Dictionary<int, IAdapterRowDelegate>();

            foreach (IAdapterRowDelegate d in rows)
            {
                if (!viewTypeToDelegateDict.ContainsKey(d.getViewType()))
                {
                    viewTypeToDelegateDict.Add(d.getViewType(), d);
                }
            }

            // If any row already used int.MaxValue, this Add throws ArgumentException.
            viewTypeToDelegateDict.Add(int.MaxValue, new ProgressRowDelegate());
        }

        public override int ItemCount
        {
            get
            {
                if (hideProgressRow)
                {
                    return delegateList.Count;
                }
                else
                {
                    return delegateList.Count + 1;
                }
            }
        }

        public override int GetItemViewType(int position)
        {
            // Position equal to the list count is the progress row; once hidden, ItemCount equals
            // the count, so this position is no longer asked for.
            if (position == delegateList.Count)
            {
                return int.MaxValue;
            }
            else
            {
                return delegateList[position].getViewType();
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (position == delegateList.Count)
            {
                // The progress row has no data to bind.
                return;
            }
            delegateList[position].bind(holder);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return viewTypeToDelegateDict[viewType].getViewHolder(parent);
        }

        public int getViewTypeAt(int position)
        {
            // With three rows, position 3 (the progress row) or beyond returns -1.
            if (position > delegateList.Count - 1)
            { //-1 if progress row
                return -1;
            }
            return delegateList[position].getViewType();
        }

        public int getFirstIndexOfDelegateType(Type type)
        {
            foreach (IAdapterRowDelegate d in delegateList)
            {
                // Only the exact runtime type matches; subclasses of the given type are skipped.
                if (d.GetType() == type)
                {
                    return delegateList.IndexOf(d);
                }
            }

            return -1;
        }

        public void clear()
        {
            this.delegateList.Clear();
            // The dictionary is rebuilt with only the progress entry; hideProgressRow is left as
            // it was.
            this.viewTypeToDelegateDict.Clear();
            this.viewTypeToDelegateDict.Add(int.MaxValue, new ProgressRowDelegate());
            NotifyDataSetChanged();
        }

        public void removeItems(Type type)
        {
            // Loops over a copy so removing from the list does not break the loop; the index is
            // looked up again each time because earlier removals shift rows, e.g. A,B,A removes
            // index 0, then index 1.
            foreach (IAdapterRowDelegate d in delegateList.ToList())
            {
                if (d.GetType() == type)
                {
                    int index = delegateList.IndexOf(d);
                    delegateList.RemoveAt(index);
                    NotifyItemRemoved(index);
                }
            }
        }

        public void insertRow(int position, IAdapterRowDelegate newDelegate)
        {
            delegateList.Insert(position, newDelegate);

            if (!viewTypeToDelegateDict.ContainsKey(newDelegate.getViewType()))
            {
                viewTypeToDelegateDict.Add(newDelegate.getViewType(), newDelegate);
            }
            this.NotifyItemInserted(position);
        }

        public void addRow(IAdapterRowDelegate newDelegate)
        {
            delegateList.Add(newDelegate);

            if (!viewTypeToDelegateDict.ContainsKey(newDelegate.getViewType()))
            {
                viewTypeToDelegateDict.Add(newDelegate.getViewType(), newDelegate);
            }
            this.NotifyItemInserted(delegateList.Count - 1);
        }

        public void updateRow(int position, IAdapterRowDelegate updatedDelegate)
        {
            // A position of -1, as returned by getFirstIndexOfDelegateType when nothing matches,
            // is ignored.
            if (position != -1)
            {
                delegateList.RemoveAt(position);
                delegateList.Insert(position, updatedDelegate);
                // The replaced delegate's view type stays in the dictionary.
                if (!viewTypeToDelegateDict.ContainsKey(updatedDelegate.getViewType()))
                {
                    viewTypeToDelegateDict.Add(updatedDelegate.getViewType(), updatedDelegate);
                }
                this.NotifyItemChanged(position);
            }
        }

        public void hideProgress()
        {
            hideProgressRow = true;
            // The progress row was at the index equal to the list count, so that position is
            // reported as removed.
            this.NotifyItemRemoved(delegateList.Count);
        }
    }
}
