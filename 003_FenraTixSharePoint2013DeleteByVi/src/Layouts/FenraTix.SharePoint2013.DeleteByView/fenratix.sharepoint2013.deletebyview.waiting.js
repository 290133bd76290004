// The counts shown while Delete By View works; the page's status scripts call these with its running totals.
function fenratixDeleteByViewShowCount(id, label, count) {
    var el = document.getElementById(id);
    if (el === null) {
        el = document.createElement('div');
        el.id = id;
        document.body.appendChild(el);
    }
    el.innerHTML = label + ': ' + count;
}

function updateUndeletedItems(count) {
    fenratixDeleteByViewShowCount('undeletedItems', 'Items skipped', count);
}

function updateDeletedItems(count) {
    fenratixDeleteByViewShowCount('deletedItems', 'Items deleted', count);
}

function updatePreparedItems(count) {
    fenratixDeleteByViewShowCount('preparedItems', 'Items processed', count);
}
