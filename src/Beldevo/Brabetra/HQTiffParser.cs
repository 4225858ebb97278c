/*
 * Groups HQ TIFF plates into jobs using the TIFFINFOLib page-info component. For a folder, that
 * component reports how many jobs it holds and, for each job, a name, a plate count and a
 * semicolon-separated plate list. GetJob turns each job into a JobElement holding plate paths,
 * spot names and a display name. Jobs returns that list, which each call clears and refills.
 */
using System;
using System.Collections;

namespace Beldevo.Brabetra
{
	/// <summary>
	/// HQTiffParser.
	/// </summary>
    internal class HQTiffParser
    {
        private ArrayList m_jobs;
        public HQTiffParser()
        {
            m_jobs = new ArrayList();
        }
		public ArrayList Jobs
		{
			get
			{
				return m_jobs;
			}
		}
        //Folder is File Path
        public bool GetJob(string Folder)
        {
            m_jobs.Clear();

            string[] PlatesName ={ "C", "M", "Y", "K" };

            int JobNum = 0;
            TIFFINFOLib.ITiffPageInfo HQPageInfo;
            HQPageInfo= new TIFFINFOLib.TiffPageInfoClass();
            HQPageInfo.SetTiffFilePath(Folder);
            JobNum = HQPageInfo.GetJobNum;
            int i=0,j=0;
            for (i = 0; i < JobNum; i++)
            {
                string JobName = HQPageInfo.get_GetJobName(i);
                JobElement jobinfo = new JobElement();
                jobinfo.type = TiffType.HQFile;
                jobinfo.PlatesNames = new System.Collections.ArrayList();
                jobinfo.SpotNames = new System.Collections.ArrayList();

                 char [] delimiterChars= {';'};

                 // The first four entries are the cyan, magenta, yellow and black plates, possibly
                 // empty; later entries have the form plate|spot. There must be at least as many
                 // entries as the plate count, and a non-empty spot entry without | makes
                 // Substring throw.
                 string[] PlatesArray = HQPageInfo.get_GetPlatesName(i).Split(delimiterChars);

                 int PlatesNum = HQPageInfo.get_GetPlateNum(i);
                 JobName +="(";

                 for (j = 0; j < PlatesNum; j++)
                 {
                     string plate="";
                     if (j< 4)
                     {
                         if(PlatesArray[j].Length!=0)
                         {
                             plate = System.IO.Path.Combine(Folder, PlatesArray[j]);
                             jobinfo.PlatesNames.Add(plate);
                         }
                         else jobinfo.PlatesNames.Add("");
                     }

                     if (j >= 4)
                     {
                         if (PlatesArray[j].Length != 0)
                         {
                             int nStart=PlatesArray[j].IndexOf("|");
                             string strPlate= PlatesArray[j].Substring(0,nStart);
                             string strSpot = PlatesArray[j].Substring(nStart+1);
                             jobinfo.PlatesNames.Add(System.IO.Path.Combine(Folder, strPlate));
                             jobinfo.SpotNames.Add(strSpot);
                         }
                         else jobinfo.PlatesNames.Add("");
                     }
                     // Unlike FMPFile, a letter is added for every slot, present or empty, and the
                     // page number is the job's position plus one. For example, job 0 named
                     // Brochure, with plate list c.tif;m.tif;;k.tif;g.tif|Gold and a count of 5,
                     // becomes Brochure(CMYKS)_P1, with Gold as its only spot name.
                     if (j < 4) JobName += PlatesName[j];
                     else JobName += "S";
                 }
                 JobName += ")_P";
				int kk = i + 1;
                JobName += kk.ToString();
                jobinfo.JobName = JobName;
                m_jobs.Add(jobinfo);
            }
            return true;          
        }
    }
}
