/*
 * Spreads weighted loads over resources so that their total weights stay close, and reports every
 * placement or move through the Assign callback. Resources and loads are held in two lists and
 * referred to by index. _resAvail holds resource indexes sorted by total weight, lightest first,
 * and each resource keeps its load indexes sorted heaviest first. AddRes and AddLoad change one
 * resource and restore the order. Balance then repeatedly lets ReArrange split the loads of the
 * lightest resource and a heavier one afresh. AddLoad needs at least one resource and a non-null
 * Assign.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Beldevo.Threading {

    public class LoadBalancer<TRes, TLoad> {

        /// <summary>
        /// Weight is the sum of the weights of the loads listed in Loads, which are indexes into
        /// _loadList.
        /// </summary>
        public class ResRec : IComparable<ResRec> {
            public TRes Res;
            public List<int> Loads;
            public int Weight;

            public int CompareTo(ResRec other) {
                return Weight - other.Weight;
            }
        }

        private class LoadRec {
            public TLoad Load;
            public int Weight;
            /// <summary>
            /// Index in _resList of the resource carrying this load, or -1 before its first
            /// assignment.
            /// </summary>
            public int ResInx;
            
            public bool Valid { get { return ResInx >= 0; } }
        }

        private Object _lock = new Object();
        private List<ResRec> _resList = new List<ResRec>(8);
        private List<LoadRec> _loadList = new List<LoadRec>(8);

        /// <summary>
        /// Resource indexes ordered by ascending Weight; position 0 is the lightest resource, which
        /// AddLoad fills.
        /// </summary>
        private List<int> _resAvail = new List<int>(8);

        public Action<TLoad, TRes> Assign { get; set; }

        /// <summary>
        /// 资源，负载
        /// </summary>
        /// <returns></returns>
        public List<ResRec> ResLoad() {
            // Lists the resource records lightest first, following _resAvail.
            return _resAvail.Select(i => _resList[i]).ToList();
        }

        public void AddLoad(TLoad load, int weight) {
            LoadRec loadRec = new LoadRec() { Load = load, Weight = weight, ResInx = -1 };
            // Reuses a null slot if there is one, so existing load indexes keep their meaning.
            int loadInx = _loadList.FindIndex(o => o == null);
            if (loadInx < 0) {
                loadInx = _loadList.Count;
                _loadList.Add(loadRec);
            }
            else {
                _loadList[loadInx] = loadRec;
            }

            // A new load goes to the lightest resource; with no resource added, this throws
            // ArgumentOutOfRangeException.
            int resInx = _resAvail[0];
            var resRec = _resList[resInx];
            // Inserts before the first load no heavier than the new one, which keeps Loads
            // heaviest first. For example, loads 5,3,1 plus a new 3 become 5,3(new),3,1.
            int newRes = resRec.Loads.FindIndex(i => {
                LoadRec rec = _loadList[i];
                return rec.Weight <= loadRec.Weight;
            });
            if (newRes < 0) {
                resRec.Loads.Add(loadInx);
            }
            else {
                resRec.Loads.Insert(newRes, loadInx);
            }
            resRec.Weight += weight;
            // RelocateUp returns the resource's new position, and nonzero means another resource
            // is now lighter. For example, with weights A0 and B5, a load of 3 leaves A at
            // position 0, while a load of 7 moves A past B and triggers Balance.
            if (RelocateUp(0) != 0) {
                //排序顺序改变了
                Balance();
            }

            // Balance may already have assigned the new load through ReArrange; only a load still
            // unassigned is assigned here.
            if (loadRec.ResInx<0) {
                loadRec.ResInx = resInx;
                Assign(loadRec.Load, resRec.Res);
            }
        }

        public void AddRes(TRes res) {
            ResRec resRec = new ResRec() { Res = res, Loads = new List<int>(4) };
            int resInx = _resList.FindIndex(o => o == null);
            if (resInx < 0) {
                resInx = _resList.Count;
                _resList.Add(resRec);
            }
            else {
                _resList[resInx] = resRec;
            }

            // A new resource has weight 0, so it goes first as the lightest before Balance pulls
            // loads onto it.
            _resAvail.Insert(0, resInx);

            Balance();
        }

        private void Balance() {
            bool success;
            do {
                success = false;
                // Each pass pairs the lightest resource with the others, heaviest first, and stops
                // at the first pair whose loads changed owners.
                int inxLight = _resAvail[0];
                for (int i = _resAvail.Count - 1; i > 0; --i) {
                    int inxHeavy = _resAvail[i];
                    if (ReArrange(inxLight, inxHeavy)) {
                        var rLight = _resList[inxLight];
                        var rHeavy = _resList[inxHeavy];
                        // After the split, the formerly light resource may be the heavier one, so
                        // the two swap positions before the list is re-sorted around them.
                        if (rLight.Weight > rHeavy.Weight) {
                            _resAvail[i] = inxLight;
                            _resAvail[0] = inxHeavy;
                        }
                        int newHeavy = RelocateUp(0);
                        int newLight = RelocateDn(i);
                        // Another pass runs only if a pair changed and at least one of the two
                        // re-sorted entries stayed in place. When no pair changes, success stays
                        // false and the loop ends.
                        success = newHeavy == 0 || i == newLight;
                        break;
                    }
                }
            } while (success) ;
        }

        private bool ReArrange(int inxLight, int inxHeavy) {
            ResRec resLight = _resList[inxLight];
            ResRec resHeavy = _resList[inxHeavy];
            var loadHeavy = resHeavy.Loads;
            // A heavier resource with at most one load cannot be split further, so nothing
            // changes.
            if (loadHeavy.Count <= 1) return false;
            var loadLight = resLight.Loads;

            List<int> tmp = new List<int>(loadHeavy.Count + loadLight.Count);
            // Merges both heaviest-first lists into tmp, heaviest first. Here riLi holds the heavy
            // side's current load and riHe the light side's.
            for (int inxLi = 0, inxHe = 0; ;) {
                int inx;
                if (inxLi >= loadLight.Count) {
                    if (inxHe >= loadHeavy.Count) break;
                    inx = loadHeavy[inxHe];
                    ++inxHe;
                }
                else if (inxHe >= loadHeavy.Count) {
                    inx = loadLight[inxLi];
                    ++inxLi;
                }
                else {
                    var riLi = _loadList[loadHeavy[inxHe]];
                    var riHe = _loadList[loadLight[inxLi]];
                    if (riLi.Weight < riHe.Weight) {
                        inx = loadLight[inxLi];
                        ++inxLi;
                    }
                    else if (riLi.Weight > riHe.Weight) {
                        inx = loadHeavy[inxHe];
                        ++inxHe;
                    }
                    else {
                        // On equal weights, the first pick comes from the heavy side. After that,
                        // a load recorded as owned by the light resource is followed by one from
                        // the heavy side, and any other by one from the light side.
                        if (tmp.Count == 0) {
                            inx = loadHeavy[inxHe];
                            ++inxHe;
                        }
                        else {
                            int originInx = tmp[tmp.Count - 1];
                            // _resList[_loadList[origin].ResInx] == resLight
                            if (_loadList[originInx].ResInx != inxLight) {
                                inx = loadLight[inxLi];
                                ++inxLi;
                            }
                            else {
                                inx = loadHeavy[inxHe];
                                ++inxHe;
                            }
                        }
                    }
                }
                tmp.Add(inx);
            }

            loadLight.Clear();
            loadHeavy.Clear();
            resLight.Weight = 0;
            resHeavy.Weight = 0;

            // Greedy split: each load, heaviest first, goes to the side with the smaller running
            // weight. On a tie it goes light only if light already owns it. For example, loads
            // 5,3,2,2 all on the heavy side end as heavy 5,2 (7) and light 3,2 (5).
            foreach (var inx in tmp) {
                if (resLight.Weight > resHeavy.Weight) {
                    loadHeavy.Add(inx);
                    resHeavy.Weight += _loadList[inx].Weight;
                }
                else if (resHeavy.Weight > resLight.Weight) {
                    loadLight.Add(inx);
                    resLight.Weight += _loadList[inx].Weight;
                }
                else {
                    int orImc = _loadList[inx].ResInx;
                    if (orImc == inxLight) {
                        loadLight.Add(inx);
                        resLight.Weight += _loadList[inx].Weight;
                    }
                    else {
                        loadHeavy.Add(inx);
                        resHeavy.Weight += _loadList[inx].Weight;
                    }
                }
            }

            // Assign is called only for loads whose owner changed, and the result tells Balance
            // whether anything moved.
            bool changed = false;
            foreach (int inx in loadLight) {
                var load = _loadList[inx];
                if (load.ResInx != inxLight) {
                    changed = true;
                    load.ResInx = inxLight;
                    Assign(load.Load, resLight.Res);
                }
            }
            foreach (int inx in loadHeavy) {
                var load = _loadList[inx];
                if (load.ResInx != inxHeavy) {
                    changed = true;
                    load.ResInx = inxHeavy;
                    Assign(load.Load, resHeavy.Res);
                }
            }

            return changed;
        }
   
        /// <summary>
        /// 新的权重更大
        /// </summary>
        /// <param name="ord"></param>
        /// <returns>新位置</returns>
        private int RelocateUp(int ord) {
            // Shifts successors that are lighter or equal down one place and drops the record
            // before the first strictly heavier one, returning its new position. For example, with
            // weights 2,4,4,9 and the first raised to 5, the order becomes 4,4,5,9 and 2 is
            // returned.
            int inx = _resAvail[ord];
            ResRec rec = _resList[inx];
            for (int i = ord + 1; i < _resAvail.Count; ++i) {
                int x = _resAvail[i];
                ResRec r = _resList[x];
                if (r.Weight > rec.Weight) {
                    _resAvail[i - 1] = inx;
                    return i - 1;
                }
                else {
                    _resAvail[i - 1] = x;
                }
            }
            _resAvail[_resAvail.Count - 1] = inx;
            return _resAvail.Count - 1;
        }

        /// <summary>
        /// 新的更小
        /// </summary>
        /// <param name="ord"></param>
        /// <returns></returns>
        private int RelocateDn(int ord) {
            // Works like RelocateUp in the other direction: moves the record toward position 0
            // past predecessors that are heavier or equal, and stops after the first strictly
            // lighter one.
            int inx = _resAvail[ord];
            ResRec rec = _resList[inx];
            for (int i = ord - 1; i >= 0; --i) {
                int x = _resAvail[i];
                ResRec r = _resList[x];
                if (r.Weight < rec.Weight) {
                    _resAvail[i + 1] = inx;
                    return i + 1;
                }
                else {
                    _resAvail[i + 1] = x;
                }
            }
            _resAvail[0] = inx;
            return 0;
        }     
    }
}
