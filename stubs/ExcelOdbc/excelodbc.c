/* Stand-in for the Microsoft Excel ODBC driver: opens the Dbq file as a sheet saved as tab-separated
 * text (first line the column names, each further line a row) and returns its rows, every cell as text. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>
#include <sql.h>
#include <sqlext.h>

typedef struct H {
	struct H *parent;
	int diag;
	char state[6], msg[1200], path[1024];
	char *buf, **cell;
	int ncol, nrow, row, gcol;
	long goff;
} H;

static SQLRETURN diag (H *h, SQLRETURN rc, const char *state, const char *msg, const char *arg) {
	h->diag = 1;
	strcpy(h->state, state);
	snprintf(h->msg, sizeof h->msg, "[ExcelOdbc] %s%s", msg, arg);
	return rc;
}

static SQLRETURN str (const char *v, SQLPOINTER out, SQLLEN cap, SQLSMALLINT *len) {
	if (len) *len = strlen(v);
	if (out && cap > 0) snprintf(out, cap, "%s", v);
	return SQL_SUCCESS;
}

static char *trim (char *s) {
	char *e = s + strlen(s);
	while (isspace((unsigned char)*s)) s++;
	while (e > s && isspace((unsigned char)e[-1])) *--e = 0;
	return s;
}

static void clear (H *s) {
	free(s->buf);
	free(s->cell);
	s->buf = 0;
	s->cell = 0;
	s->ncol = s->nrow = s->row = s->gcol = 0;
}

SQLRETURN SQL_API SQLAllocHandle (SQLSMALLINT type, SQLHANDLE in, SQLHANDLE *out) {
	H *h = calloc(1, sizeof(H));
	if (!h) return SQL_ERROR;
	h->parent = in;
	*out = h;
	return SQL_SUCCESS;
}

SQLRETURN SQL_API SQLFreeHandle (SQLSMALLINT type, SQLHANDLE h) {
	clear(h);
	free(h);
	return SQL_SUCCESS;
}

SQLRETURN SQL_API SQLSetEnvAttr (SQLHENV h, SQLINTEGER a, SQLPOINTER v, SQLINTEGER n) { return SQL_SUCCESS; }
SQLRETURN SQL_API SQLSetConnectAttr (SQLHDBC h, SQLINTEGER a, SQLPOINTER v, SQLINTEGER n) { return SQL_SUCCESS; }
SQLRETURN SQL_API SQLSetStmtAttr (SQLHSTMT h, SQLINTEGER a, SQLPOINTER v, SQLINTEGER n) { return SQL_SUCCESS; }
SQLRETURN SQL_API SQLDisconnect (SQLHDBC h) { return SQL_SUCCESS; }
SQLRETURN SQL_API SQLMoreResults (SQLHSTMT h) { return SQL_NO_DATA; }

SQLRETURN SQL_API SQLDriverConnect (SQLHDBC hc, SQLHWND w, SQLCHAR *in, SQLSMALLINT inlen, SQLCHAR *out,
		SQLSMALLINT cap, SQLSMALLINT *outlen, SQLUSMALLINT completion) {
	H *c = hc;
	char cs[2048], *kv, *save, *eq;
	FILE *f;
	c->diag = 0;
	snprintf(cs, sizeof cs, "%.*s", inlen == SQL_NTS ? (int)strlen((char *)in) : inlen, (char *)in);
	str(cs, out, cap, outlen);
	for (kv = strtok_r(cs, ";", &save); kv; kv = strtok_r(NULL, ";", &save)) {
		if (!(eq = strchr(kv, '='))) continue;
		*eq = 0;
		if (!strcasecmp(trim(kv), "dbq")) snprintf(c->path, sizeof c->path, "%s", trim(eq + 1));
	}
	if (!(f = fopen(c->path, "rb"))) return diag(c, SQL_ERROR, "HY000", "cannot open the sheet file ", c->path);
	fclose(f);
	return SQL_SUCCESS;
}

SQLRETURN SQL_API SQLGetInfo (SQLHDBC h, SQLUSMALLINT type, SQLPOINTER v, SQLSMALLINT cap, SQLSMALLINT *len) {
	return str("03.00", v, cap, len);
}

SQLRETURN SQL_API SQLExecDirect (SQLHSTMT hs, SQLCHAR *sql, SQLINTEGER sqllen) {
	H *s = hs;
	FILE *f = fopen(s->parent->path, "rb");
	char *line, *save, *p;
	long n;
	int i, rows = 0;
	s->diag = 0;
	clear(s);
	if (!f) return diag(s, SQL_ERROR, "HY000", "cannot open the sheet file ", s->parent->path);
	fseek(f, 0, SEEK_END);
	n = ftell(f);
	rewind(f);
	s->buf = malloc(n + 1);
	s->buf[fread(s->buf, 1, n, f)] = 0;
	fclose(f);
	for (line = strtok_r(s->buf, "\n", &save); line; line = strtok_r(NULL, "\n", &save)) {
		line[strcspn(line, "\r")] = 0;
		if (!*line) continue;
		if (!s->ncol) for (s->ncol = 1, p = line; (p = strchr(p, '\t')); p++) s->ncol++;
		s->cell = realloc(s->cell, (rows + 1) * s->ncol * sizeof(char *));
		for (i = 0; i < s->ncol; i++) {
			s->cell[rows * s->ncol + i] = line;
			line += strcspn(line, "\t");
			if (*line) *line++ = 0;
		}
		rows++;
	}
	s->nrow = rows ? rows - 1 : 0;
	return SQL_SUCCESS;
}

SQLRETURN SQL_API SQLNumResultCols (SQLHSTMT hs, SQLSMALLINT *n) {
	*n = ((H *)hs)->ncol;
	return SQL_SUCCESS;
}

SQLRETURN SQL_API SQLRowCount (SQLHSTMT hs, SQLLEN *n) {
	*n = -1;
	return SQL_SUCCESS;
}

SQLRETURN SQL_API SQLColAttribute (SQLHSTMT hs, SQLUSMALLINT col, SQLUSMALLINT field, SQLPOINTER cv,
		SQLSMALLINT cap, SQLSMALLINT *len, SQLLEN *num) {
	H *s = hs;
	SQLLEN n = 0;
	s->diag = 0;
	if (col < 1 || col > s->ncol) return diag(s, SQL_ERROR, "07009", "no such column", "");
	switch (field) {
	case SQL_DESC_NAME: return str(s->cell[col - 1], cv, cap, len);
	case SQL_DESC_CONCISE_TYPE: n = SQL_VARCHAR; break;
	case SQL_DESC_NULLABLE: n = SQL_NULLABLE; break;
	case SQL_DESC_OCTET_LENGTH: case SQL_COLUMN_PRECISION: n = 65535; break;
	}
	if (num) *num = n;
	return SQL_SUCCESS;
}

SQLRETURN SQL_API SQLFetch (SQLHSTMT hs) {
	H *s = hs;
	s->diag = 0;
	s->gcol = 0;
	if (s->row <= s->nrow) s->row++;
	return s->row > s->nrow ? SQL_NO_DATA : SQL_SUCCESS;
}

SQLRETURN SQL_API SQLGetData (SQLHSTMT hs, SQLUSMALLINT col, SQLSMALLINT type, SQLPOINTER v, SQLLEN cap, SQLLEN *ind) {
	H *s = hs;
	long u = type == SQL_C_WCHAR ? sizeof(SQLWCHAR) : 1, n, k, i;
	const char *t;
	s->diag = 0;
	if (col < 1 || col > s->ncol || s->row < 1 || s->row > s->nrow) return diag(s, SQL_ERROR, "07009", "no such cell", "");
	if (col != s->gcol) s->gcol = col, s->goff = 0;
	if (s->goff < 0) return SQL_NO_DATA;
	t = s->cell[s->row * s->ncol + col - 1] + s->goff;
	n = strlen(t);
	if (ind) *ind = n * u;
	if (cap < u) return diag(s, SQL_SUCCESS_WITH_INFO, "01004", "string data, right truncated", "");
	k = n < cap / u - 1 ? n : cap / u - 1;
	for (i = 0; i < k; i++)
		if (u == 1) ((char *)v)[i] = t[i]; else ((SQLWCHAR *)v)[i] = (unsigned char)t[i];
	if (u == 1) ((char *)v)[k] = 0; else ((SQLWCHAR *)v)[k] = 0;
	if (k < n) {
		s->goff += k;
		return diag(s, SQL_SUCCESS_WITH_INFO, "01004", "string data, right truncated", "");
	}
	s->goff = -1;
	return SQL_SUCCESS;
}

SQLRETURN SQL_API SQLFreeStmt (SQLHSTMT hs, SQLUSMALLINT option) {
	if (option == SQL_DROP) return SQLFreeHandle(SQL_HANDLE_STMT, hs);
	if (option == SQL_CLOSE) clear(hs);
	return SQL_SUCCESS;
}

SQLRETURN SQL_API SQLGetDiagRec (SQLSMALLINT ht, SQLHANDLE hh, SQLSMALLINT rec, SQLCHAR *state, SQLINTEGER *native,
		SQLCHAR *msg, SQLSMALLINT cap, SQLSMALLINT *len) {
	H *h = hh;
	if (rec != 1 || !h->diag) return SQL_NO_DATA;
	if (state) strcpy((char *)state, h->state);
	if (native) *native = 0;
	return str(h->msg, msg, cap, len);
}
